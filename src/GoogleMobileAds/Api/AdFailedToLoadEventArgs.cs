/*
 * Event data that carries a single settable message string.
 */
using UnityEngine;
using System;

namespace GoogleMobileAds.Api 
{
		public class AdFailedToLoadEventArgs : EventArgs
		{
				public string Message { get; set; }
		}
}
