/*
 * Turns a PlayFab title-news result into a queue of messages and hands that queue to the
 * message-of-the-day view through ViewManager. Items whose body fails to parse are dropped, and
 * items that fail InitializeAndValidate are removed. The stored completion callback runs when that
 * view closes, or right away when nothing is left to show. The onViewClosed handler is attached
 * only when the view is opened and detaches itself on the matching close.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Singleton;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using System.Linq;
using TinyJSON;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MessageOfTheDay
{
    public class MessageOfTheDayManager : BaseSingleton<MessageOfTheDayManager> 
    {
    	/// <summary>
    	/// Kept in a field because on the view path the callback runs later, from OnViewClosed. A
    	/// second ProcessMessages call overwrites it.
    	/// </summary>
    	System.Action OnShowMessagesComplete;

        public void ProcessMessages(GetTitleNewsResult result, System.Action OnShowMessagesComplete)
		{
            this.OnShowMessagesComplete = OnShowMessagesComplete;

            // If we've gotten any Message of the Day results, process them
			if (result.News.Count > 0)
			{
				// List.Reverse works in place, so the caller's News list is changed as well.
				result.News.Reverse(); // reverse the order of the results so it shows up in the order initially added.
                
				ProcessNewsItems(result.News);
			}
			else
			{   // No results from the server, so the completion callback is invoked right away.
				OnShowMessagesComplete.SafeInvoke();
			}
		}

        private void ProcessNewsItems(List<TitleNewsItem> newsItems)
		{
			List<MessageOfTheDayItem> messageCollection = new List<MessageOfTheDayItem>(newsItems.Count);
			foreach (var item in newsItems)
			{
                MessageOfTheDayItem result = TryConvertToMessage(item);
                if (result != null)
                {
					messageCollection.Add(result);
                }
			}

			RemoveMalformedNewsResults(messageCollection);

            Queue<MessageOfTheDayItem> motdQueue = new Queue<MessageOfTheDayItem>(messageCollection);

            if (motdQueue.Count > 0)
            {
                ViewManager.Instance.AddView(View.MessageOfTheDayView, motdQueue);
                // Subscribes after the view is added. OnViewClosed ignores closes of other views.
                ViewManager.Instance.onViewClosed += OnViewClosed;
            }
            else
            {
				OnShowMessagesComplete.SafeInvoke();
            }
		}

		private MessageOfTheDayItem TryConvertToMessage(TitleNewsItem item)
		{
            MessageOfTheDayItem result;
			try
			{
				// Any exception from parsing or from Make turns this item into null. One bad body
				// then drops only that item and not the whole batch.
				result = JSON.Load(item.Body).Make<MessageOfTheDayItem>();
                result.Timestamp = item.Timestamp;
                result.TitleKey = item.Title;
            }
            catch
			{
                result = null;
			}

            return result;
		}

        private void RemoveMalformedNewsResults(List<MessageOfTheDayItem> messageList)
        {
            // After a RemoveAt, i is moved back so the element that shifted into slot i still gets
            // checked. For example, in [A, B, C] with B invalid: B is removed at i = 1, C moves to
            // index 1, i drops to 0, and the loop's ++ brings it back to 1 for C.
            for (int i = 0; i < messageList.Count; ++i)
			{
				messageList[i].InitializeAndValidate();
				if (!messageList[i].IsValid)
				{
					messageList.RemoveAt(i);
					--i;
				}
            }
        }

        private void OnViewClosed(System.IComparable ID)
        {
            // The id must be a boxed int, or this cast throws.
            if ((int)ID == View.MessageOfTheDayView) 
            {
                OnShowMessagesComplete.SafeInvoke();
                ViewManager.Instance.onViewClosed -= OnViewClosed;
            }
        }
    }
}
