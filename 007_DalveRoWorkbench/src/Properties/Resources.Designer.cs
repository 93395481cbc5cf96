namespace DalveRo.Workbench.Properties {
    /// <summary>
    ///   Проходва клас със силно типизиран ресурс, предназначен за търсене на локализирани низове и др.
    /// </summary>
    // Този клас е генериран автоматично от StronglyTypedResourceBuilder
    // клас чрез инструмент като ResGen или Visual Studio.
    // За добавяне или премахване на член редактирайте .ResX файла след което стартирайте ResGen
    // с параметрите /str или изградете VS проекта отново.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {}

        /// <summary>
        ///   Връща кеширана инстанция на ResourceManager, използвана от този клас.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DalveRo.Workbench.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }
        /// <summary>
        ///   Презаписва текущото си кеширано ресурси CurrentUICulture стойността за всички
        ///   ресурси търсения, използващи този силно типизиран ресурс клас.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
