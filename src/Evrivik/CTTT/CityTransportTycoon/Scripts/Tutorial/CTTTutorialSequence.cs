using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    /// <summary>
    /// The game's tutorial sequence asset: its id and steps as serialized.
    /// </summary>
    public class CTTTutorialSequence : TutorialSequence
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private List<TutorialStep> steps = new List<TutorialStep>();

        public override string Id => id;
        public override List<ITutorialStep> Steps => steps.Cast<ITutorialStep>().ToList();
    }
}
