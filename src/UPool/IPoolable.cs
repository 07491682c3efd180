/*
 * Init receives the owning AbstractPool; OnAllocate, OnDeallocate and Destroy are the other hooks.
 */
using UnityEngine;

namespace UPool
{
	public interface IPoolable
	{
		void Init( AbstractPool owner );
		void OnAllocate();
		void OnDeallocate();
		void Destroy();
	}
}
