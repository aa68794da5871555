/*
 * Contract for IFC export, listing view plans, and exporting one listed plan.
 */
using System.Collections.Generic;

namespace TorvaRia.Revit.Common
{
    public interface IRevitService
    {
        string ExportIfc();
        IList<ViewPlanInfo> GetAllViewPlans();
        string ExportViewPlan(ViewPlanInfo viewPlan);
    }
}
