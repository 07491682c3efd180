/*
 * Defines an objective that adds nothing to MissionObjective except passing its data to the base
 * constructor.
 */
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
    public class TapObjective  : MissionObjective
    {
       public  TapObjective(MissionObjectiveData data) : base(data) { }
        
    }

}
