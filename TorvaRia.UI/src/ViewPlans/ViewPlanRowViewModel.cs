using TorvaRia.Revit.Common;

namespace TorvaRia.UI.ViewPlans
{
    /// <summary>
    /// One row of a plan-view list; the rows of both lists share the same ViewPlanInfo objects.
    /// </summary>
    public class ViewPlanRowViewModel
    {
        public ViewPlanInfo ViewPlan { get; private set; }

        public ViewPlanRowViewModel(ViewPlanInfo viewPlan)
        {
            ViewPlan = viewPlan;
        }
    }
}
