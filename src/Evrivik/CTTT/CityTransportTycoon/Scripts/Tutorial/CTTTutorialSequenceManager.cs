using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    /// <summary>
    /// The game's tutorial sequence manager asset: its sequences come from a sequence container asset.
    /// </summary>
    public class CTTTutorialSequenceManager : TutorialSequenceManager
    {
        [SerializeField]
        private TutorialSequenceContainer tutorialSequenceContainer = null;

        public override List<ITutorialSequence> TutorialSequences => tutorialSequenceContainer.tutorialSequences.Cast<ITutorialSequence>().ToList();
    }
}
