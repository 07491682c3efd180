/*
 * Queues requests and sends them one at a time through a coroutine that spaces sends at least
 * MinSecondsBetweenRequests apart and checks the queue every MinSecondsBetweenUpdates. An
 * updateable request equal to a queued one goes through UpdateRequest first. A single running
 * loop, guarded by isRunning, ends once the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Evrivik.Core.Utils;

using UnityEngine;

namespace Evrivik.Core.Dispatcher
{
    public abstract class BaseRequestDispatcher
    {
		protected readonly Queue<BaseRequestContainer> requestQueue;

		/// <summary>
		/// Starts at construction, so even the first request waits until MinSecondsBetweenRequests
		/// has passed since then.
		/// </summary>
		protected DateTime lastRequestTime = DateTime.Now;

		private bool isRunning = false;

        protected abstract float MinSecondsBetweenRequests { get; }

        protected abstract float MinSecondsBetweenUpdates { get; }



        public BaseRequestDispatcher()
        {
            requestQueue = new Queue<BaseRequestContainer>();
        }


        public int RequestCount
        {
            get
            {
                return requestQueue.Count;
            }
        }


		#region Queuing


		public void Enqueue(BaseRequestContainer newRequest)
		{
			if (newRequest.IsUpdateable)
			{
				BaseRequestContainer existingRequest = null;

				if (CheckIfRequestExistsInQueue(newRequest, out existingRequest))
				{
					// The existing request stays in the queue; a true result adds the new one
					// behind it as well, and a false result drops the new one.
					bool update = UpdateRequest(existingRequest, newRequest);

					if (update)
					{
						requestQueue.Enqueue(newRequest);
					}
				}
				else
				{
					requestQueue.Enqueue(newRequest);
				}
			}
			else
			{
				requestQueue.Enqueue(newRequest);
			}

			if (!isRunning)
			{
				StartUpdateCoroutine();
			}
		}


		protected abstract bool UpdateRequest(BaseRequestContainer oldRequest, BaseRequestContainer newRequest);




		protected virtual bool CheckIfRequestExistsInQueue(BaseRequestContainer newRequest, out BaseRequestContainer existingRequest)
		{
			existingRequest = null;

			// Contains uses Equals, and the loop then fetches the first equal instance in the
			// queue.
			bool contains = requestQueue.Contains(newRequest);

			if (contains)
			{
				foreach (BaseRequestContainer request in requestQueue)
				{
					if (request.Equals(newRequest))
					{
						existingRequest = request;
						break;
					}
				}
			}

			return contains;
		}
        #endregion


        protected void DispatchRequest(BaseRequestContainer request)
        {
            request.Dispatch();
        }



		private void StartUpdateCoroutine()
		{
			// Update yields before its loop, so setting isRunning after starting it can't
			// overwrite the false a finished loop writes.
			CoroutineRunner.RunCoroutine(Update());
			isRunning = true;
		}


		private IEnumerator Update()
		{
			yield return null;

			while (true)
			{
				DateTime current = DateTime.Now;
				TimeSpan timeSpan = current - lastRequestTime;
				float elapsedTime = (float) timeSpan.TotalSeconds;
				// For example, with 1 second between requests and 0.25 seconds between updates,
				// the queue is checked four times a second and at most one request is sent per
				// second.
				if (elapsedTime > MinSecondsBetweenRequests)
				{
                    BaseRequestContainer request = requestQueue.Dequeue();
                    
                    DispatchRequest(request);
					lastRequestTime = current;
				}

				yield return new WaitForSeconds(MinSecondsBetweenUpdates);
				
                if (requestQueue.Count == 0) break;
			}
			isRunning = false;
		}

        
    }
}
