/*
 * Exposes the rule array of an asset that is loaded from Resources and instantiated once, on first
 * access to LoadedDatabase.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure.Rules;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects
{
    public class InfrastructureRuleDatabase : ScriptableObject
    {
        [SerializeField] InfrastructureRuleData[] rules;
        
        static InfrastructureRuleDatabase loadedDatabase = null;
        
        /// <summary>
        /// Returns the array itself, so edits to it change the shared cached copy.
        /// </summary>
        public InfrastructureRuleData[] Rules => rules;

        public static InfrastructureRuleDatabase LoadedDatabase
        {
            get
            {
                if(loadedDatabase == null)
                    loadedDatabase = Instantiate(Resources.Load<InfrastructureRuleDatabase>("ScriptableObjects/InfrastructureRuleDatabase"));
                
                return loadedDatabase;
            }
        }
    }
}
