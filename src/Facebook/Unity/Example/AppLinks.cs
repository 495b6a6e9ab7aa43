/*
 * Draws a sample menu whose button requests the app link, plus a second button only on mobile for
 * deferred app link data, with both results going to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class AppLinks : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                FB.GetAppLink(HandleResult);
            }
            if (Constants.IsMobile)
            {
                if (this.Button("Fetch Deferred App Link"))
                {
                    FB.Mobile.FetchDeferredAppLinkData(HandleResult);
                }
            }
        }
    }
}
