/*
 * Runs as a WinformsApp typed on ProductCodeFormView, handing its view factory to the base and
 * loading discovered branding in OnBeforeStart.
 */
using UC.Common;
using UC.Presentation.Windows;
using UC.Presentation.Windows.Views;

namespace Integrator
{
    public class IntegratorApp : WinformsApp<ProductCodeFormView>
    {
        public IntegratorApp(UC.Common.Presentation.IViewFactory viewFactory) : base(viewFactory)
        {
        }

        protected override void OnBeforeStart()
        {
            UcEnvironment.LoadDiscoveredBranding();
        }
    }
}
