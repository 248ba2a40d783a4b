namespace Selnevel.VeinApp.FuncUnit.Calendar.CalendarRes {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Selnevel.VeinApp.FuncUnit.Calendar.CalendarRes.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string CalendarDetailActionItems {
            get {
                return ResourceManager.GetString("CalendarDetailActionItems", resourceCulture);
            }
        }

        public static string CalendarExpandActionItems {
            get {
                return ResourceManager.GetString("CalendarExpandActionItems", resourceCulture);
            }
        }

        public static string EventActionItems {
            get {
                return ResourceManager.GetString("EventActionItems", resourceCulture);
            }
        }

        public static string EventCalendarResources {
            get {
                return ResourceManager.GetString("EventCalendarResources", resourceCulture);
            }
        }

        public static string EventCategory {
            get {
                return ResourceManager.GetString("EventCategory", resourceCulture);
            }
        }
    }
}
