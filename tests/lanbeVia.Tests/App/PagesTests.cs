/*
 * Builds every concrete Page type in the app assembly through each of its public constructors, on
 * the Xamarin.Forms main loop, then makes a row from each list template found on the page. Any
 * exception is turned into a "Type: message" line, and the test goes on to the next constructor.
 * The single Assert.Empty at the end therefore reports every failing page in one run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRATEDOR.Common.UI.Tools;
using Xamarin.Forms;
using Xunit;

namespace lanbeVia.Tests.App
{
    public class PagesTests
    {
        /// <summary>
        /// Yields the element itself first, then recurses into its logical children, so the page
        /// and every element nested anywhere under it are visited.
        /// </summary>
        private static IEnumerable<Element> Walk(Element element)
            => new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Walk));

        /// <summary>Every page of the app is built from its XAML with its view model, and each of its list templates makes its row.</summary>
        [Fact]
        public void EveryPageIsBuilt()
        {
            var failures = new List<string>();
            // Forms is set up with null arguments, which is enough for the main loop to be used
            // below.
            Forms.Init(null, null);
            // All work runs inside the main-loop call, and GetAwaiter().GetResult() blocks until
            // it ends, so the failures list is complete before the assert.
            Forms.MainLoop.Invoke(() =>
            {
                // A fixed en-US culture keeps any formatting done while the pages are built the
                // same on every machine.
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
                // An App instance is made current before any page is built.
                Application.Current = new lanbeVia.App();
                var pages = typeof(lanbeVia.App).Assembly.GetTypes().Where(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract);
                foreach (var ctor in pages.SelectMany(t => t.GetConstructors()))
                {
                    // Constructor arguments: an ErrorSituationInfo gets a new instance, any other
                    // value type its default (0, false), and every reference type null, so a
                    // constructor that needs a real object fails and is recorded.
                    var args = ctor.GetParameters()
                        .Select(p => p.ParameterType == typeof(ErrorSituationInfo) ? new ErrorSituationInfo()
                            : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null)
                        .ToArray();
                    try
                    {
                        var page = (Page)ctor.Invoke(args);
                        foreach (var list in Walk(page).OfType<ListView>())
                        {
                            // The page's resource DataTemplates and the list's own ItemTemplate
                            // are both tried; a null ItemTemplate and DataTemplateSelector
                            // instances are left out. A page with no ListView never has its
                            // resource templates tried, and one with two lists tries them twice.
                            var templates = page.Resources.Values.OfType<DataTemplate>().Append(list.ItemTemplate)
                                .Where(template => template != null && !(template is DataTemplateSelector));
                            foreach (var template in templates)
                                ((Cell)template.CreateContent()).Parent = list;
                        }
                    }
                    catch (Exception e)
                    {
                        // ctor.Invoke wraps a constructor's exception in a
                        // TargetInvocationException, so the inner exception's message is the one
                        // kept when there is one.
                        failures.Add(ctor.DeclaringType.Name + ": " + (e.InnerException ?? e).Message);
                    }
                }
            }).GetAwaiter().GetResult();
            Assert.Empty(failures);
        }
    }
}
