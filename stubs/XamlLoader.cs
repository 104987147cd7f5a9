// Stand-in for the phone's XAML parser (behind Application.LoadComponent, DataTemplate.LoadContent
// and page navigation): builds the element tree of a XAML file that ships inside the app assembly.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>Reads "/Assembly;component/Name.xaml", or "/Name.xaml" of the application's assembly.</summary>
        static XElement Read(Uri uri)
        {
            string path = uri.OriginalString.TrimStart('/');
            Assembly assembly = Application.Current.GetType().Assembly;
            int split = path.IndexOf(";component/");
            if (split >= 0)
            {
                string name = path.Substring(0, split);
                assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == name);
                path = path.Substring(split + ";component/".Length);
            }
            using (IO.Stream stream = assembly.GetManifestResourceStream(path) ?? throw new ArgumentException("No XAML at " + uri))
            {
                return XElement.Load(stream);
            }
        }

        internal static object CreatePage(Uri uri)
        {
            string type = (string)Read(uri).Attribute(X + "Class");
            return Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(type, true));
        }

        internal static void Load(object component, Uri uri) { Fill(component, Read(uri), component); }

        /// <summary>The default namespace is System.Windows.Controls and System.Windows; a prefix names its clr-namespace.</summary>
        static Type TypeOf(XName name)
        {
            string[] namespaces = name.Namespace == Presentation
                ? new[] { "System.Windows.Controls", "System.Windows" }
                : new[] { name.NamespaceName.Split(';')[0].Substring("clr-namespace:".Length) };
            return namespaces.SelectMany(ns => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ns + "." + name.LocalName)))
                .FirstOrDefault(t => t != null);
        }

        internal static object Build(XElement element, object component)
        {
            Type type = TypeOf(element.Name) ?? throw new ArgumentException("Unknown XAML element " + element.Name);
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate { Xaml = element.Elements().First(), Component = component };
            }
            object built = Activator.CreateInstance(type);
            Fill(built, element, component);
            return built;
        }

        static void Fill(object target, XElement element, object component)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (!attribute.IsNamespaceDeclaration && attribute.Name.Namespace == XNamespace.None)
                {
                    EventInfo handler = type.GetEvent(name);
                    if (handler != null)
                    {
                        handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                    }
                    else if (type.GetProperty(name) is PropertyInfo property && property.CanWrite)
                    {
                        SetFromText(target, property, attribute.Value);
                    }
                }
            }
            foreach (XElement child in element.Elements())
            {
                string[] dotted = child.Name.LocalName.Split('.');
                if (dotted.Length == 1)
                {
                    PropertyInfo content = type.GetProperty(type.GetCustomAttribute<ContentPropertyAttribute>(true).Name);
                    Place(target, content, Build(child, component));
                    continue;
                }
                Type owner = TypeOf(child.Name.Namespace + dotted[0]);
                PropertyInfo property = type.GetProperty(dotted[1]);
                if (owner != null && owner.IsInstanceOfType(target) && property != null)
                {
                    foreach (XElement value in child.Elements())
                    {
                        Place(target, property, Build(value, component));
                    }
                }
                else if (owner?.GetMethod("Set" + dotted[1]) is MethodInfo setter)
                {
                    object value = Build(child.Elements().First(), component);
                    setter.Invoke(null, new[] { target, value });
                    Adopt(target, value);
                }
            }
        }

        /// <summary>Adds to a collection property, or sets a single-valued one.</summary>
        static void Place(object target, PropertyInfo property, object value)
        {
            if (typeof(IList).IsAssignableFrom(property.PropertyType))
            {
                ((IList)property.GetValue(target)).Add(value);
            }
            else
            {
                property.SetValue(target, value);
            }
            Adopt(target, value);
        }

        static void Adopt(object parent, object child)
        {
            if (parent is FrameworkElement element && child is FrameworkElement adopted)
            {
                element.Adopt(adopted);
            }
        }

        /// <summary>{Binding} and {Binding path} on the DataContext; {StaticResource key} where the application has the key.</summary>
        static void SetFromText(object target, PropertyInfo property, string text)
        {
            // "{Binding Path=X}" takes "Path=X" as the property name here, unlike Silverlight,
            // which reads X as the path; converters and other binding options are not read.
            if (text.StartsWith("{Binding"))
            {
                ((FrameworkElement)target).Bind(property, text.Substring(8, text.Length - 9).Trim());
            }
            else if (text.StartsWith("{StaticResource"))
            {
                // A missing key is skipped silently here, where Silverlight's parser fails on an
                // unknown StaticResource.
                if (Application.Current.Resources.TryGetValue(text.Substring(15, text.Length - 16).Trim(), out object resource))
                {
                    property.SetValue(target, resource);
                }
            }
            else
            {
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(target, type.IsEnum ? Enum.Parse(type, text)
                    : type == typeof(object) ? text
                    : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
        }
    }
}
