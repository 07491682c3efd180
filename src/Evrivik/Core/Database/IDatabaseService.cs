/*
 * Fetches database version data and database files, each through a method that takes an
 * Action<bool> callback; it also exposes two settable Action<bool> properties of the same shape
 * and two read-only string-to-string maps.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Events;
using UnityEngine;

namespace Evrivik.Core.Database
{
		public interface IDatabaseService
		{
				Dictionary<string, string> DatabaseVersionMap
				{
						get;
				}

				Dictionary<string, string> DatabaseMap
				{
						get;
				}

				Action<bool> GetDatabaseVersionComplete
				{
						get;
						set;
				}

				Action<bool> GetDatabaseFilesComplete
				{
						get;
						set;
				}

				void GetDatabaseVersion(Action<bool> callback);

				/// <summary>
				/// dbFilenames names the files to fetch.
				/// </summary>
				void GetDatabaseFiles(List<string> dbFilenames, Action<bool> callback);
		}
}
