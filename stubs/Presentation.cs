// Stand-in for the maker's UC framework (not rebuilt): the view and presenter contracts and WinformsApp do real work; the services only stand in.
using System;
using System.Windows.Forms;
using UC.Common.Presentation;
using UC.Common.Windows.Application;
using UC.Presentation.Services;

namespace UC.Common.Presentation
{
    public interface IView { }

    public interface IViewPresenter { }

    public interface IFragment { }

    public interface IFragmentPresenter { }

    public interface IFragmentPresenter<T> : IFragmentPresenter { }

    public enum ConfigFragmentType { Identity }

    public interface IViewFactory
    {
        IView CreateView(string role);
        Type GetViewTypeByRole(string role);
        IView CreateView(Type type);
        T CreateView<T>() where T : IView;
    }

    public interface IPresenterFactory
    {
        IFragmentPresenter[] CreateFragmentPresenters(IViewPresenter parent, Type fragmentType);
        IFragment CreateConfigFragment(ConfigFragmentType configElementType);
    }
}

namespace UC.Common.Windows.Application
{
    public interface IWindowsApp
    {
        bool Run();
    }
}

namespace UC.Presentation
{
    public class ViewPresenter : IViewPresenter { }

    public class Stub { }
}

namespace UC.Presentation.Services
{
    public interface IDialogService { }

    public interface IViewService { }

    public interface IEventBusService { }

    public class DefaultEventBusService : IEventBusService { }
}

namespace UC.Presentation.Windows.Services
{
    public class WindowsDialogService : IDialogService { }

    public class WindowsViewService : IViewService { }
}

namespace UC.Presentation.Windows
{
    public class WinformsApp<TView> : IWindowsApp where TView : Form, IView
    {
        private readonly IViewFactory _viewFactory;

        public WinformsApp(IViewFactory viewFactory)
        {
            _viewFactory = viewFactory;
        }

        protected virtual void OnBeforeStart()
        {
        }

        public bool Run()
        {
            OnBeforeStart();
            using (var view = _viewFactory.CreateView<TView>())
            {
                Application.Run(view);
            }
            return false;
        }
    }
}
