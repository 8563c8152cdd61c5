// Stand-in for WMI (System.Management) where the OS is not Windows: the members that the setup
// calls and no others. Its objects live in an XML file named by the environment variable
// WMI_STORE, one element a WMI object named after its class and one child a property; that one
// store serves every namespace. The methods of Win32_Service and IIsWebService that the setup
// calls are done on that store; any other is refused as WMI refuses a method it does not know.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    public class ConnectionOptions { }

    public class ObjectGetOptions { }

    public class InvokeMethodOptions { }

    public enum ManagementStatus
    {
        InvalidQuery = unchecked((int)0x80041017),
        InvalidMethod = unchecked((int)0x80041030)
    }

    public class ManagementException : Exception
    {
        public ManagementException(ManagementStatus errorCode, string message) : base(message) { ErrorCode = errorCode; }

        public ManagementStatus ErrorCode { get; }
    }

    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options) { }

        // Every namespace is in the one store, so there is nothing to connect to.
        public void Connect() { }
    }

    public class ManagementPath
    {
        public ManagementPath(string path) { ClassName = path.Split('.', '=')[0]; }

        public string ClassName { get; }
    }

    public class PropertyData
    {
        private readonly XElement _owner;

        internal PropertyData(XElement owner, string name) { _owner = owner; Name = name; }

        public string Name { get; }

        /// <summary>
        /// Gives the .NET type of the stored value, or object when unset; in System.Management,
        /// PropertyData.Type is a CimType instead.
        /// </summary>
        public Type Type => Value?.GetType() ?? typeof(object);

        /// <summary>
        /// A string, or the embedded objects of an array property.
        /// </summary>
        public object Value
        {
            get
            {
                var element = _owner.Element(Name);
                if (element is null) return null;
                // Values come back as strings here, so ReturnValue reads "0", whereas WMI gives
                // typed values such as a uint; a property with no element gives null, where WMI
                // throws for a property its class does not define.
                return element.HasElements ? element.Elements().Select(e => new ManagementBaseObject(e)).ToArray() : (object)element.Value;
            }
            set
            {
                var element = _owner.Element(Name);
                if (element is null) _owner.Add(element = new XElement(Name));
                if (value is IEnumerable<ManagementBaseObject> objects)
                    element.ReplaceNodes(objects.Select(o => new XElement(o.Element)));
                else
                    element.Value = value?.ToString() ?? "";
            }
        }
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        private readonly XElement _owner;

        internal PropertyDataCollection(XElement owner) { _owner = owner; }

        public PropertyData this[string name] => new PropertyData(_owner, name);

        public IEnumerator<PropertyData> GetEnumerator() =>
            _owner.Elements().Select(e => new PropertyData(_owner, e.Name.LocalName)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(XElement element) { Element = element; }

        internal XElement Element { get; }

        public PropertyDataCollection Properties => new PropertyDataCollection(Element);

        public object this[string name]
        {
            get => Properties[name].Value;
            set => Properties[name].Value = value;
        }

        #region Store

        internal static string StorePath => Environment.GetEnvironmentVariable("WMI_STORE");

        internal static XDocument LoadStore() =>
            File.Exists(StorePath) ? XDocument.Load(StorePath) : new XDocument(new XElement("Store"));

        #endregion
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(XElement element) : base(element) { }

        /// <summary>
        /// The key in the path is dropped and a new, empty instance is made, unlike WMI, which
        /// binds to the stored instance that the path names.
        /// </summary>
        public ManagementObject(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
            : base(new XElement(path.ClassName)) { }

        /// <summary>
        /// Stores a new instance, or saves the store that this instance was read from.
        /// </summary>
        public void Put()
        {
            if (Element.Document is null)
            {
                LoadStore().Root.Add(Element);
            }
            Element.Document.Save(StorePath);
        }

        /// <summary>
        /// The method name is ignored and an empty parameter object comes back, where WMI gives
        /// that method's own in-parameters.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName) => new ManagementBaseObject(new XElement("__PARAMETERS"));

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            object returnValue = 0;
            switch ($"{Element.Name.LocalName}.{methodName}".ToLowerInvariant())
            {
                case "win32_service.create":
                    var name = inParameters["Name"] as string;
                    if (LoadStore().Root.Elements("Win32_Service").Any(s => (string)s.Element("Name") == name))
                    {
                        returnValue = 23;
                        break;
                    }
                    new ManagementObject(new XElement("Win32_Service", inParameters.Element.Elements(), new XElement("State", "Stopped"))).Put();
                    break;
                case "win32_service.startservice":
                case "win32_service.stopservice":
                    // State is set whatever it was and 0 is returned, while WMI gives a nonzero
                    // code for a service already in that state.
                    this["State"] = methodName.StartsWith("Start") ? "Running" : "Stopped";
                    Put();
                    break;
                case "iiswebservice.createnewsite":
                    var number = LoadStore().Root.Elements("IIsWebServerSetting")
                        .Select(s => int.Parse(((string)s.Element("Name")).Substring("W3SVC/".Length))).DefaultIfEmpty(0).Max() + 1;
                    new ManagementObject(new XElement("IIsWebServerSetting", new XElement("Name", $"W3SVC/{number}"),
                        inParameters.Element.Elements())).Put();
                    returnValue = $"IIsWebServer='W3SVC/{number}'";
                    break;
                default:
                    throw new ManagementException(ManagementStatus.InvalidMethod, $"Invalid method {methodName}");
            }
            return new ManagementBaseObject(new XElement("__PARAMETERS", new XElement("ReturnValue", returnValue)));
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options) : base(scope, path, options) { }

        public ManagementObject CreateInstance() => new ManagementObject(new XElement(Element.Name));
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly IEnumerable<ManagementObject> _objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects) { _objects = objects; }

        public IEnumerator GetEnumerator() => _objects.GetEnumerator();
    }

    public class ManagementObjectSearcher
    {
        private readonly string _query;

        public ManagementObjectSearcher(string scope, string queryString) { _query = queryString; }

        /// <summary>
        /// Answers SELECT * FROM class, with an optional WHERE property = 'value'.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            var match = Regex.Match(_query, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'([^']*)')?\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ManagementException(ManagementStatus.InvalidQuery, $"Invalid query {_query}");
            }
            var objects = ManagementBaseObject.LoadStore().Root.Elements()
                .Where(e => e.Name.LocalName.Equals(match.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                .Where(e => !match.Groups[2].Success || (string)e.Element(match.Groups[2].Value) == match.Groups[3].Value)
                .Select(e => new ManagementObject(e)).ToList();
            return new ManagementObjectCollection(objects);
        }
    }
}
