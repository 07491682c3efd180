/*
 * Fills three labels with the player's level progress, read from PlayerModule whenever
 * UpdateContent is called.
 */
using DG.Tweening;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core;
using Evrivik.Core.Debugging;
using Evrivik.Core.L10N;
using UnityEngine;
using UnityEngine.UI;


namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Panels
{
    public class PlayerLevelPanel : BasePanel
    {
        #region Fields
        [SerializeField] private Text levelXpValue;
        [SerializeField] private Text totalXPValue;
        [SerializeField] private Text nextLevelStar;
        
        #endregion                   
        #region AssetPanel                       
        public override void UpdateContent()
        {
            int xpNeeded =  PlayerModule.Player.PlayerLevel.LevelData.xpNeeded;
            levelXpValue.text = PlayerModule.Player.PlayerLevel.CurrentLevelData.currentXP + "/" + xpNeeded;

            // The total target is the cumulative xpTotal plus this level's xpNeeded. For example,
            // xpTotal 300 and xpNeeded 200 give a label of totalXp "/500".
            int xpTotal1 = PlayerModule.Player.PlayerLevel.LevelData.xpNeeded + PlayerModule.Player.PlayerLevel.LevelData.xpTotal;
            totalXPValue.text = PlayerModule.Player.PlayerLevel.CurrentLevelData.totalXp + "/" + xpTotal1;
            nextLevelStar.text = (PlayerModule.Player.PlayerLevel.LevelData.playerLevel + 1).ToString();
        }                                    
        #endregion                           
    }                                        
}
