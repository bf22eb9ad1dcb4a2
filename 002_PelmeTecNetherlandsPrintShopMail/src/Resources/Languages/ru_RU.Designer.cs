#pragma warning disable 1591

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Resources.Languages {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ru_RU {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification="Извлечение данных доступно через отражение")]
        internal ru_RU() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelmeTec.Netherlands.PrintShopMail60.Plugins.DirectSmile.Resources.Languages.ru" +
                            "-RU", typeof(ru_RU).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса.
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
        ///   Находит локализованную строку, похожую на Справа Снизу.
        /// </summary>
        internal static string BottomRight {
            get {
                return ResourceManager.GetString("BottomRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Broadcasting....
        /// </summary>
        internal static string Broadcasting {
            get {
                return ResourceManager.GetString("Broadcasting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Отмена.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Connected.
        /// </summary>
        internal static string Connected {
            get {
                return ResourceManager.GetString("Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Connecting....
        /// </summary>
        internal static string Connecting {
            get {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Abort Connecting.
        /// </summary>
        internal static string ConnectionCancel {
            get {
                return ResourceManager.GetString("ConnectionCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Failed to connect to Microsoft DirectSmile({0}) on host {1} port number {2}
        /// Please update the values for &lt;Host&gt; and &lt;Port&gt; in Plugins.xml and try again..
        /// </summary>
        internal static string ConnectionFailed {
            get {
                return ResourceManager.GetString("ConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Refresh connection to Microsoft DirectSmile.
        /// </summary>
        internal static string ConnectionRefresh {
            get {
                return ResourceManager.GetString("ConnectionRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile.
        /// </summary>
        internal static string DirectSmile {
            get {
                return ResourceManager.GetString("DirectSmile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Disconnected.
        /// </summary>
        internal static string Disconnected {
            get {
                return ResourceManager.GetString("Disconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на (Двойной щелчок, чтобы редактировать).
        /// </summary>
        internal static string DoubleClickToEdit {
            get {
                return ResourceManager.GetString("DoubleClickToEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile ({0}) dongle did not respond correctly!
        ///.
        /// </summary>
        internal static string ErrorDongleDoesNotRespond {
            get {
                return ResourceManager.GetString("ErrorDongleDoesNotRespond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Failed to connect to Microsoft DirectSmile ({0}).
        /// </summary>
        internal static string ErrorFailedToConnect {
            get {
                return ResourceManager.GetString("ErrorFailedToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на An error occurred during the image request.
        ///Please retry and contact the support desk of this partner if the problem persists.
        ///.
        /// </summary>
        internal static string ErrorImageRequestFailed {
            get {
                return ResourceManager.GetString("ErrorImageRequestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile ({0}) gave us a response we did not understand!.
        /// </summary>
        internal static string ErrorInvalidResponse {
            get {
                return ResourceManager.GetString("ErrorInvalidResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile ({0}) is returning invalid XML!.
        /// </summary>
        internal static string ErrorInvalidXML {
            get {
                return ResourceManager.GetString("ErrorInvalidXML", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile ({0}) was unable to create all Text Layer Images as requested.
        ///Please check which Characters are available and/or check the Character Set (Playmode).
        ///.
        /// </summary>
        internal static string ErrorMissingCharacters {
            get {
                return ResourceManager.GetString("ErrorMissingCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile ({0}) dongle has insufficient Smilies to complete the operation.
        ///.
        /// </summary>
        internal static string ErrorNotEnoughSmilys {
            get {
                return ResourceManager.GetString("ErrorNotEnoughSmilys", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Microsoft DirectSmile ({0}) dongle was unable to Debit your account!
        ///.
        /// </summary>
        internal static string ErrorSmilysCouldNotBeDebited {
            get {
                return ResourceManager.GetString("ErrorSmilysCouldNotBeDebited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Host.
        /// </summary>
        internal static string Host {
            get {
                return ResourceManager.GetString("Host", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Specify the Host-IP address of the Microsoft DirectSmile Service (If different from above).
        /// </summary>
        internal static string Host_Description {
            get {
                return ResourceManager.GetString("Host Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Image Set.
        /// </summary>
        internal static string Image_Set {
            get {
                return ResourceManager.GetString("Image Set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Specifies the different sizes of images that should be generated by Microsoft DirectSmile.
        ///Sizes are expressed in pixels and must be split by semicolons if more than one size variation is needed.
        ///.
        /// </summary>
        internal static string Image_Set_Description {
            get {
                return ResourceManager.GetString("Image Set Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на One or more image-sizes are expressed in an invalid format (Use WxH format, Ex: Width=30, Height=30 is expressed 30x30).
        /// </summary>
        internal static string InvalidImageSetSize {
            get {
                return ResourceManager.GetString("InvalidImageSetSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Invalid Port Number.
        /// </summary>
        internal static string InvalidPortNumber {
            get {
                return ResourceManager.GetString("InvalidPortNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Host:.
        /// </summary>
        internal static string LabelHost {
            get {
                return ResourceManager.GetString("LabelHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Port:.
        /// </summary>
        internal static string LabelPort {
            get {
                return ResourceManager.GetString("LabelPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Status:.
        /// </summary>
        internal static string LabelStatus {
            get {
                return ResourceManager.GetString("LabelStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Нет.
        /// </summary>
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на You have to define at least one {TEXTnn} field in your design before easily accessing Microsoft DirectSmile rendering..
        /// </summary>
        internal static string NoTextLayers {
            get {
                return ResourceManager.GetString("NoTextLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Открыть.
        /// </summary>
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Port.
        /// </summary>
        internal static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Specify the Port of the Microsoft DirectSmile Service (If different from above).
        /// </summary>
        internal static string Port_Description {
            get {
                return ResourceManager.GetString("Port Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Sending Image Request to Microsoft DirectSmile.
        /// </summary>
        internal static string SendingImageRequest {
            get {
                return ResourceManager.GetString("SendingImageRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Show Smily Dialog.
        /// </summary>
        internal static string Show_Smily_Dialog {
            get {
                return ResourceManager.GetString("Show Smily Dialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на If True; will show the Microsoft DirectSmile dialog upon image request.
        ///If set to False, the image(s) will be requested silently.
        ///The end-user will still be notified when the dongle balance is insufficient.
        ///.
        /// </summary>
        internal static string Show_Smily_Dialog_Description {
            get {
                return ResourceManager.GetString("Show Smily Dialog Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Snap Frame to Layout.
        /// </summary>
        internal static string Snap_Frame_to_Layout {
            get {
                return ResourceManager.GetString("Snap Frame to Layout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Specify what align type Microsoft DirectSmile should use when placing text on a [Layer].
        /// </summary>
        internal static string Snap_Frame_to_Layout_Description {
            get {
                return ResourceManager.GetString("Snap Frame to Layout Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Текст для [{0}].
        /// </summary>
        internal static string TextForLayer {
            get {
                return ResourceManager.GetString("TextForLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Specify text for {TEXTnn} fields to be processed by Microsoft DirectSmile.
        ///Use \# as a separator in case of more than 1 text item.
        ///NOTE: Only the first text item will create the Frame Dialog.
        ///.
        /// </summary>
        internal static string TextForLayer_Description {
            get {
                return ResourceManager.GetString("TextForLayer Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Текст для [TEXT{0}].
        /// </summary>
        internal static string TextForUnnamedLayer {
            get {
                return ResourceManager.GetString("TextForUnnamedLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Верхний Левый.
        /// </summary>
        internal static string TopLeft {
            get {
                return ResourceManager.GetString("TopLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на &lt;не определено&gt;.
        /// </summary>
        internal static string Undefined {
            get {
                return ResourceManager.GetString("Undefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Находит локализованную строку, похожую на Вверх на один уровень.
        /// </summary>
        internal static string UpOneLevel {
            get {
                return ResourceManager.GetString("UpOneLevel", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
