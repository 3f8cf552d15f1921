/*
 * Builds devices, views, fragment presenters, config fragments and CRM add-ins by resolving them
 * from one Autofac lifetime scope, so a single object serves all four factory interfaces. The
 * constructor scans the scope's registrations once for concrete types that match
 * IFragmentPresenter<>, and records each with its generic argument. CreateFragmentPresenters later
 * matches fragment types against that list instead of querying the container. Enum and string
 * arguments serve as service keys. Add-in ids reach constructors as a named "id" parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using UC.Common;
using UC.Common.CrmAddin;
using UC.Common.Device;
using UC.Common.Extensions;
using UC.Common.Presentation;
using UC.CrmAddin.Common;
using UC.CrmAddin.Common.Presentation;
using UC.CrmAddin.Identity;
using UC.CrmAddin.Integration;
using CrmAddin.Legacy;
using Autofac.Core;

using UC.CrmAddin.Identity.Presentation;
namespace Integrator
{
    public class Factory : IDeviceFactory, IViewFactory, IPresenterFactory, ICrmAddinFactory
    {
        readonly ILifetimeScope _lifetimeScope;

        /// <summary>
        /// Item1 is the presenter's first generic argument and Item2 the concrete registered type.
        /// A type that appears in several registrations is listed once per registration.
        /// </summary>
        readonly List<Tuple<Type, Type>> _fragmentPresenters = new List<Tuple<Type, Type>>();

        public Factory(ILifetimeScope container)
        {
            _lifetimeScope = container;

            // The scan reads only the registrations visible in this scope's registry when the
            // factory is built. LimitType is the concrete type each activator produces.
            foreach (var gen in container.ComponentRegistry.Registrations.Select(s => s.Activator.LimitType)
                .Where(w => w.IsTheGenericType(typeof(IFragmentPresenter<>))))
            {
                var generics = gen.GetGenericArgumentsEx(typeof(IFragmentPresenter<>));
                _fragmentPresenters.Add(new Tuple<Type, Type>(generics[0], gen));
            }
        }

        public IDevice CreateDeviceByType(DeviceType dt)
        {
            // Autofac throws when no component is registered under this key.
            return _lifetimeScope.ResolveKeyed<IDevice>(dt);
        }

        public IView CreateView(string role)
        {
            return _lifetimeScope.ResolveNamed<IView>(role);
        }

        public Type GetViewTypeByRole(string role)
        {
            // Returns the concrete type of the first registration that has a keyed service equal
            // to role, without constructing it. First throws InvalidOperationException when
            // nothing matches.
            return _lifetimeScope.ComponentRegistry.Registrations
                .First(f => f.Services.OfType<KeyedService>().Any(a => a.ServiceKey.Equals(role))).Activator.LimitType;
        }

        public IView CreateView(Type type)
        {
            return (IView) _lifetimeScope.Resolve(type);
        }

        public T CreateView<T>() where T : IView
        {
            return _lifetimeScope.Resolve<T>();
        }

        public IFragmentPresenter[] CreateFragmentPresenters(IViewPresenter parent, Type fragmentType)
        {
            // Matching uses IsAssignableFrom, so a presenter declared for a fragment interface
            // also serves every fragment type that implements it. Each presenter receives parent
            // as its IViewPresenter constructor argument. The result is empty when nothing
            // matches.
            return _fragmentPresenters.Where(w => w.Item1.IsAssignableFrom(fragmentType))
                .Select(s => (IFragmentPresenter) _lifetimeScope.Resolve(s.Item2,
                    new TypedParameter(typeof(IViewPresenter), parent)))
                .ToArray();
        }

        public IFragment CreateConfigFragment(ConfigFragmentType configElementType)
        {
            return _lifetimeScope.ResolveKeyed<IFragment>(configElementType);
        }

        public ICrmAddin CreateCrmAddin(Type addinType, string id)
        {
            // The cast throws if the resolved component is not an ICrmAddin.
            return (ICrmAddin)_lifetimeScope.Resolve(addinType, new NamedParameter("id", id));
        }

        public ICrmAddin CreateLegacyCrmAddin(CrmAddinType infoType, string addinId)
        {
           // Both the add-in type, matched by type, and the id, matched by parameter name, are
           // handed to the LegacyAddin constructor.
           return _lifetimeScope.Resolve<LegacyAddin>(new TypedParameter(typeof(CrmAddinType), infoType),
                new NamedParameter("id", addinId));
        }
    }
}
