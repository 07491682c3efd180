/*
 * Asset holding an inspector-editable list of tutorial sequence assets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialSequenceContainer : ScriptableObject
    {
        [SerializeField]
        public List<TutorialSequence> tutorialSequences = null;
    }
}
