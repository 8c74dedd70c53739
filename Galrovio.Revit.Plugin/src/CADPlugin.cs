/*
 * Adds an application panel to the product's ribbon and fills it with command buttons that are
 * discovered at run time. Initialize registers the command observer, and Begin then builds the
 * panel. PrepareCommands scans the runtime folder for .gcd definition files and keeps the newest
 * enabled definition per name. It loads each referenced assembly once and instantiates the
 * attributed command types, one per GUID. Begin asks each command for its UI item in GetIndex
 * order and appends it to the panel.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Windows;
using Braletor.Galrovio.Revit.AddIn;
using Braletor.Galrovio.Revit.AddIn.Plugins;
using Braletor.Galrovio.Revit.Plugin.Commands;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Observers;
using Braletor.Galrovio.Revit.UI.Interfaces;
using Braletor.Galrovio.Tools;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Tools.IoC.Extensions;
using Braletor.Galrovio.Tools.IoC.Interfaces;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.VisualLib.Terms;

namespace Braletor.Galrovio.Revit.Plugin
{
    public class CADPlugin : LogObject, IGalrovioPlugin
    {
        /// <summary>
        /// Backing field for the lazily created comparer used to pick the newest definition among
        /// those sharing a name.
        /// </summary>
        private IComparer<string> _versionComparer;

        private IComparer<string> VersionComparer => _versionComparer ?? (_versionComparer = new DefaultVersionComparer());

        public bool Begin(IContainer container)
        {
            var factory = Container.GetService<IRibbonFactory>();
            var panel = factory.CreatePanel("应用中心");
            factory.InsertPanel(panel, GjwTerms.ProductName, "全局搜索");
            // A command whose CreateUI throws is logged and left out, and the remaining commands
            // are still added.
            PrepareCommands()
                .OrderBy(command => command.GetIndex())
                .ToList()
                .ForEach(command =>
                    {
                        try
                        {
                            var ribbonItem = command.CreateUI(factory, panel.Source.Id);
                            panel.Source.Items.Add(ribbonItem);
                        }
                        catch (System.Exception e)
                        {
                            Error(e);
                        }});
            return true;
        }

        public bool End(IContainer container)
        {
            return true;
        }

        public bool Initialize(IContainer container)
        {
            // Every command's constructor reads the observer from the container.
            Container.Singleton<ICADCommandObserver, CADCommandObserver>();
            return true;
        }

        private IEnumerable<ICADCommand> PrepareCommands()
        {
            var commandType = typeof(ICADCommand);
            // Searches every subfolder of the runtime folder. Parse returns null for unreadable
            // files, and those are dropped before the aggregation.
            var commandDefinitions = new DirectoryInfo(GalrovioAddInRuntime.CurrentRuntime.RuntimeFolder)
                .EnumerateFiles("*.gcd", SearchOption.AllDirectories).Select(GalrovioCADCommandDefinition.Parse)
                .Where(definition => definition != null)
                .Aggregate(new List<GalrovioCADCommandDefinition>(), (result, current) =>
                {
                    // Only one definition per Name survives. A later file replaces it only when
                    // its version compares strictly greater, so on a tie the first one enumerated
                    // is kept. For example, "1.2" beats "1.10" because they compare as the doubles
                    // 1.2 and 1.1.
                    var last = result.FirstOrDefault(d => d.Name == current.Name);
                    if (last != null)
                    {
                        if (VersionComparer.Compare(current.Version, last.Version) > 0)
                        {
                            result.Remove(last);
                            result.Add(current);
                        }
                    }
                    else
                    {
                        result.Add(current);
                    }
                    return result;
                }).Where(definition => definition.Enabled);
            // Definitions compare equal by Assembly path, so several definitions that point at one
            // DLL load it only once. An assembly that fails to load or inspect is logged and
            // contributes no types.
            return commandDefinitions.Distinct().Select(definition => definition.Assembly).ToList().SelectMany(assemblyFile =>
                {
                    try
                    {
                        // Only types that carry CADCommandAttribute are kept, because the equality
                        // comparer below reads that attribute's GUID.
                        return Assembly.LoadFrom(assemblyFile)
                            .GetConcreteSubTypesOf(commandType)
                            .Where(type => type.GetCustomAttributes<Attributes.CADCommandAttribute>().Any())
                            .ToArray();
                    }
                    catch (System.Exception e)
                    {
                        Error(e);
                        return new System.Type[] {};
                    }
                }).Distinct(new CommandEqualityComparer())
                .Select(type => System.Activator.CreateInstance(type) as ICADCommand)
                .Where(command => command != null)
                .ToList();
        }
    }
}
