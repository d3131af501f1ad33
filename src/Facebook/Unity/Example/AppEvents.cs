/*
 * Draws a button that logs one app event with a description parameter and no summed value, then
 * notes in the log view where results for this AppId can be seen.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;

    internal class AppEvents : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                // Status is set before the call and the call's outcome is not checked here.
                this.Status = "Logged FB.AppEvent";
                string logEvent = "fb_mobile_achievement_unlocked";
                // Null leaves the event without a numeric value to sum.
                float? valueToSum = null;
                var parameters = new Dictionary<string, object>();
                parameters.Add(AppEventParameterName.Description, "Clicked 'Log AppEvent' button");
                FB.LogAppEvent(
                    logEvent,
                    valueToSum,
                    parameters);
                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
