/*
 * Wraps Xamarin.Forms ActionSheetArguments in an app model type, passing the title, cancel,
 * destruction and button labels straight to the base constructor.
 */
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace WeldeRio.Models
{
    public class ActionSheetModel : ActionSheetArguments
    {
        public ActionSheetModel(string title, string cancel, string destruction, IEnumerable<string> buttons)
            : base(title, cancel, destruction, buttons)
        {
        }
    }
}
