/*
 * Shows a floating world-space icon for the most urgent problem a depot reports, and hides itself
 * when no tracked problem is flagged. A caller positions the panel with SetPosition and passes the
 * depot's notification flags to UpdateVisibilityFlags, which runs Refresh to pick one state and
 * then Show or Hide. The current displayState is shared by Show and Hide, so an unchanged state
 * skips reapplying the sprite. Update keeps the panel facing the camera, and the pool callbacks
 * hide the panel again when it is returned.
 */
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine.UI;
using Evrivik.Core.Utils;
using UPool;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Canvas))]
    public class DepotProblemPanel : MonoBehaviour, IPoolable
    {
        #region Inspector variables

        [Header("Asset References")]
        [SerializeField] Sprite noRails;
        [SerializeField] Sprite noRoads;
        [SerializeField] Sprite noTransportLine;
        [SerializeField] Sprite noVehicles;
        [SerializeField] Sprite noResourcesCarried;

        [Header("Constants")]
        [SerializeField] Vector3 positionningOffset;

        [Header("Object Properties")]
        [SerializeField] Image icon;


        #endregion

        #region Internal variables

        /// <summary>
        /// Read once in Awake from CityManager.CityCamera, so that camera must exist before the
        /// panel wakes.
        /// </summary>
        UnityEngine.Camera cam;
        /// <summary>
        /// Starts at zero, so the first Update with the camera anywhere else turns the panel to
        /// face it.
        /// </summary>
        Vector3 previousCamPosition = Vector3.zero;

        /// <summary>
        /// Set by the pool in Init; Recycle depends on it.
        /// </summary>
        AbstractPool owner;

        /// <summary>
        /// Last state applied by Show, or None after Hide; Show compares against it to skip
        /// repeated work.
        /// </summary>
        ProblemDisplayState displayState;
        DepotNotification visibilityFlags;

        #endregion

        #region Public methods

        public void SetPosition(Vector3 pos)
        {
            this.transform.position = pos + positionningOffset;
        }

        /// <summary>
        /// Flags are stored, then evaluated at once, so the panel updates on every call.
        /// </summary>
        public void UpdateVisibilityFlags(DepotNotification flags)
        {
            this.visibilityFlags = flags;
            Refresh();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Only one problem is shown at a time, in priority order: rails, roads, transport line,
        /// vehicles, resources. For example, flags holding both NoRoads and NoVehiclesAssigned show
        /// the NoRoads icon.
        /// </summary>
        void Refresh()
        {
            if(visibilityFlags.Contains(DepotNotification.NoRails))
            {
                Show(ProblemDisplayState.NoRails);
            }
            else
                if(visibilityFlags.Contains(DepotNotification.NoRoads))
                {
                Show(ProblemDisplayState.NoRoads);
            }
            else
                if (visibilityFlags.Contains(DepotNotification.NoTransportLineDrawn))
            {
                Show(ProblemDisplayState.NoTransportLines);
            }
            else
                if (visibilityFlags.Contains(DepotNotification.NoVehiclesAssigned))
            {
                Show(ProblemDisplayState.NoVehicles);
            }
            else if(visibilityFlags.Contains(DepotNotification.NoResourcesCarried))
                Show(ProblemDisplayState.NoResourcesCarried);
            else
            {
                Hide();
            }
        }

        void Hide()
        {
            this.gameObject.SetActive(false);
            // Resetting to None means the next Show call for any problem reapplies its sprite,
            // even if it is the same problem as before.
            displayState = ProblemDisplayState.None;
        }

        void Show(ProblemDisplayState state)
        {
            // Leaves the sprite and orientation untouched when the state has not changed.
            if (state == displayState) return;

            this.gameObject.SetActive(true);

            switch(state)
            {
                case ProblemDisplayState.NoRails:
                    icon.sprite = noRails;
                    break;
                case ProblemDisplayState.NoRoads:
                    icon.sprite = noRoads;
                    break;
                case ProblemDisplayState.NoTransportLines:
                    icon.sprite = noTransportLine;
                    break;
                case ProblemDisplayState.NoVehicles:
                    icon.sprite = noVehicles;
                    break;
                case ProblemDisplayState.NoResourcesCarried:
                    icon.sprite = noResourcesCarried;
                    break;
                default:
                    Hide();
                    break;
            }

            displayState = state;
            // Aligns the panel to the camera right away, without waiting for the next camera move.
            CameraUtils.RenderAsBillboard(this.gameObject, WorldConstants.SECTOR_INFOPANEL_SCALE, cam);

        }

        #endregion

        #region Unity API

        void Awake()
        {
            // Panels start hidden until a flag gives them something to show.
            this.gameObject.SetActive(false);
            cam = (UnityEngine.Camera)CityManager.CityCamera;
            displayState = ProblemDisplayState.None;
        }

        void Update()
        {
            // Re-aligns only when the camera position changes; a rotation alone does not trigger
            // it. Unity skips Update while the panel is inactive.
            if (cam.transform.position != previousCamPosition)
            {
                CameraUtils.RenderAsBillboard(this.gameObject, WorldConstants.SECTOR_INFOPANEL_SCALE, cam);
                previousCamPosition = cam.transform.position;
            }
        }

        #endregion

        #region IPoolable interface methods
        void IPoolable.Init(AbstractPool owner)
        {
            this.owner = owner;
        }

        void IPoolable.Destroy()
        {
            Destroy(this.gameObject);
        }

        void IPoolable.OnAllocate()
        {

        }

        void IPoolable.OnDeallocate()
        {
            // Pooled panels go back inactive with state None, so a reused panel redraws its icon.
            Hide();
        }


        #endregion

        #region Local types

        public enum ProblemDisplayState
        {
            None,
            NoRails,
            NoRoads,
            NoTransportLines,
            NoVehicles,
            NoResourcesCarried

        }
        #endregion

        #region Recycling container interface
        /// <summary>
        /// Returns the panel to the pool that created it; Init must already have run.
        /// </summary>
        public void Recycle()
        {
            owner.Recycle(this);
        }
        #endregion


    }
}
