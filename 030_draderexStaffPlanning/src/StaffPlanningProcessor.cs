/*
 * Handles only the "staffplanning" external event, matched case-insensitively. It reads optional
 * parameters from the event data and opens a staff planning MDI child form with them. Any other
 * event is passed on. This one is reported as consumed even if opening the form fails, and the
 * error is logged.
 */
using System;
using draderex.Menu.Core.Interfaces;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace draderex.StaffPlanning
{
	public class StaffPlanningProcessor : IExternalEventProcessor, IPlugIn
	{
		bool IExternalEventProcessor.ProcessEvent(ExternalEventData eventData)
		{
			if (eventData.Event.ToLower() != "staffplanning")
				return true; // propagate event to other processors

			try
			{
				// If resourceid is missing or malformed, this freshly generated Guid is kept.
				Guid resourceID = Guid.NewGuid();
				int planPersons = 0;
				double minFreeKap = 0;

				if (!String.IsNullOrEmpty(((string)eventData["resourceid"])))
				{
					try
					{
						resourceID = new Guid(((string)eventData["resourceid"]));
					}
					catch { }
				}
				if (!String.IsNullOrEmpty(((string)eventData["planpersons"])))
				{
					// TryParse sets the value to 0 on failure, so "abc" gives 0 persons.
					// minfreecap is handled the same way.
					int.TryParse(((string)eventData["planpersons"]), out planPersons);
				}
				if (!String.IsNullOrEmpty(((string)eventData["minfreecap"])))
				{
					double.TryParse(((string)eventData["minfreecap"]), out minFreeKap);
				}


				StaffPlanningMdiChildForm child = new StaffPlanningMdiChildForm(IntPtr.Zero, false, resourceID, planPersons, minFreeKap);

				if (!String.IsNullOrEmpty(((string)eventData["title"])))
				{
					child.Text = ((string)eventData["title"]);
				}
				else
				{
					child.Text = "Staff Planning";
				}

				child.Show();

			}
			catch (Exception exc)
			{
				DiagnosticsManager.LogError(exc);
			}

			return false;
		}
	}
}
