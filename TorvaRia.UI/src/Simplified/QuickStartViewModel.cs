/*
 * Exposes an upload control view model built from the Revit service, the client and the completion
 * callback, passing true as its last constructor argument.
 */
using TorvaRia.Revit.Common;
using TorvaRia.Services;
using TorvaRia.UI.Upload;
using System;

namespace TorvaRia.UI.Simplified
{
    public class QuickStartViewModel : ViewModel<QuickStartView>
    {
        public UploadControlViewModel Upload { get; private set; }
        public QuickStartViewModel(IRevitService revit, ProjectMWClient client, Action onDone) : base(null)
        {
            this.Upload = new UploadControlViewModel(revit, client, onDone, true);
        }
    }
}
