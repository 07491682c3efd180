/*
 * Owns a single pool of depot problem panels and a scene object that holds the panels it hands
 * out. Initialize creates the container and loads the panel prefab from Resources, and the null
 * checks keep repeated calls from building them twice. CreatePanel and RecyclePanel need
 * Initialize to have run first. DestroySingleton tears down the pool before destroying the
 * container.
 */
using Evrivik.Core.Singleton;
using UPool;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles
{
    public class DepotProblemPanelManager : BaseSingleton<DepotProblemPanelManager>
    {
        #region Private variables

        private Transform problemPanelContainer;
        private Pool<DepotProblemPanel> problemPanelPool;

        #endregion

        #region Private static constants

        private const int INITIAL_POOL_SIZE = 1;
        private const string POOL_ROOT_NAME = "ProblemBubblePool";
        private const string PROBLEM_PANEL_ASSET_PATH = "Views/WorldViews/ProblemBubble";

        #endregion

        public override void Initialize()
        {
            base.Initialize();

            if (problemPanelContainer == null)
            {
                problemPanelContainer = new GameObject(POOL_ROOT_NAME).transform;
                problemPanelContainer.Reset();
            }

            if (problemPanelPool == null)
            {
                var prefab = Resources.Load<GameObject>(PROBLEM_PANEL_ASSET_PATH);
                // The pool starts with one panel and grows through Acquire when more are needed.
                problemPanelPool = new Pool<DepotProblemPanel>(INITIAL_POOL_SIZE, prefab, null, false);
            }
        }

        public override void DestroySingleton()
        {
            if (problemPanelPool != null)
            {
                problemPanelPool.Destroy(true);
                problemPanelPool = null;
            }

            if (problemPanelContainer != null)
            {
                Destroy(problemPanelContainer.gameObject);
            }

            base.DestroySingleton();
        }

        public DepotProblemPanel CreatePanel()
        {
            var result = problemPanelPool.Acquire();
            // Parents each acquired panel under the shared container.
            result.transform.SetParent(problemPanelContainer.transform);
            return result;
        }

        public void RecyclePanel(DepotProblemPanel panel)
        {
            // Goes through the panel, which hands itself back to its own pool.
            panel.Recycle();
        }
    }
}
