/*
 * Sends each gameplay event to Unity Analytics as a custom event, named by the enum value's text.
 */
using System.Collections.Generic;

public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
	public void ReportEvent_Gameplay(EAnalyticEvent eventID, Dictionary<string, object> eventDictionary)
	{
		UnityEngine.Analytics.AnalyticsEvent.Custom(eventID.ToString(), eventDictionary);
	}
}
