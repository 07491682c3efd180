/*
 * Holds user save data: components join through RegisterSaveComponent, and SendUserData stores one
 * string under a key. Unlike the database service, GetUserData takes no callback;
 * GetUserDataComplete is a settable Action<bool> property instead.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Events;

namespace Evrivik.Core.SaveSystem
{
    public interface ISaveService
    {
        List<string> SaveFileKeyList
        {
            get;
        }

        List<BaseSaveComponent> ServiceComponents
        {
            get;
        }

        Dictionary<string, string> SaveDataMap
        {
            get;
        }

        Action<bool> GetUserDataComplete
        {
            get;
            set;
        }

        void RegisterSaveComponent(BaseSaveComponent component);

        void GetUserData();

        void SendUserData(string key, string saveData);

        void DeleteAllUserData();
    }
}
