using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Globalization;


namespace Sydevia.Devices.Common {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класса с помощью таких средств, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal class Resource1 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource1() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Sydevia.Devices.Common.Resource1", typeof(Resource1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполнено.
        /// </summary>
        internal static string ErrorCode0 {
            get {
                return ResourceManager.GetString("ErrorCode0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверная контрольная сумма входного сообщения.
        /// </summary>
        internal static string ErrorCode122 {
            get {
                return ResourceManager.GetString("ErrorCode122", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный формат команды.
        /// </summary>
        internal static string ErrorCode126 {
            get {
                return ResourceManager.GetString("ErrorCode126", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный формат или значение параметров команды.
        /// </summary>
        internal static string ErrorCode13 {
            get {
                return ResourceManager.GetString("ErrorCode13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно отменить предыдущую команду.
        /// </summary>
        internal static string ErrorCode51 {
            get {
                return ResourceManager.GetString("ErrorCode51", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Общая ошибка устройства.
        /// </summary>
        internal static string ErrorCode55 {
            get {
                return ResourceManager.GetString("ErrorCode55", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка устройства при выполнении запрошенной команды..
        /// </summary>
        internal static string ErrorCode8 {
            get {
                return ResourceManager.GetString("ErrorCode8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получена неизвестная команда.
        /// </summary>
        internal static string ErrorCode93 {
            get {
                return ResourceManager.GetString("ErrorCode93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Получена неизвестная команда.
        /// </summary>
        internal static string ErrorCode94 {
            get {
                return ResourceManager.GetString("ErrorCode94", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда не разрешена.
        /// </summary>
        internal static string ErrorCode95 {
            get {
                return ResourceManager.GetString("ErrorCode95", resourceCulture);
            }
        }
    }
}
