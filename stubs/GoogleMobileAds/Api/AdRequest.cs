// Stand-in for the ad service's request (GoogleMobileAds.Api.AdRequest and its Builder): an empty request, nothing to target.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}
}
