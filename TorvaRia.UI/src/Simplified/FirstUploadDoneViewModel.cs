/*
 * Wires the callback it is given to its view's Ok event.
 */
using System;

namespace TorvaRia.UI.Simplified
{
    public class FirstUploadDoneViewModel : ViewModel<FirstUploadDoneView>
    {
        public FirstUploadDoneViewModel(Action onOk) : base(null)
        {
            View.Ok += onOk;
        }
    }
}
