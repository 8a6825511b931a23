/*
 * Loads one XML file of translated texts and tooltips into a dictionary keyed by message id, and
 * returns either a stored string or the caller's default. The constructor does all the loading. It
 * picks the file for the requested language, falls back to the English name, and keeps each
 * MESSAGE element that has an id and at least one non-empty text. Afterwards the getters only read
 * from the dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace EldaTo {

    // Данные сообщения
    [ComVisible(false)]
    class MessageInfo {

        // Идентификатор текста сообщения
        private string _id;

        // Переведенный текст сообщения
        private string _transl;

        // Текст сообщения всплывающей подсказки
        private string _tooltip;

        public MessageInfo(string id, string transl, string tooltip) {
            _id = id;
            _transl = transl;
            _tooltip = tooltip;
        }


        // Переведенный текст сообщения
        public string transl {
            get {
                return _transl;
            }
            set {
                _transl = value;
            }
        }

        // Текст сообщения всплывающей подсказки
        public string tooltip {
            get {
                return _tooltip;
            }
            set {
                _tooltip = value;
            }
        }

    }

    // Менеджер сообщений
    [ComVisible(false)]
    public class MessageManager {

        /// <summary>
        /// Keys are IDN values. When an id repeats, the later MESSAGE element overwrites the
        /// earlier one.
        /// </summary>
        private Dictionary<string, MessageInfo> DictMessages = new Dictionary<string, MessageInfo>();

        public MessageManager(string path, string file, string language) {

            // If any argument is empty, nothing is loaded and both getters always return their
            // defaults.
            if (path != "" && file != "" && language != "") {

                // Загрузка файла переводов
                string messages_files = path + "\\" + file + "(" + language + ")" + ".xml";

                // For example, path C:\msg, file EldaTo and language "deu Deutsch" try
                // C:\msg\EldaTo(deu Deutsch).xml first, then C:\msg\EldaTo(eng English).xml.
                if (!File.Exists(messages_files)) {
                    messages_files = path + "\\" + file + "(" + "eng English" + ")" + ".xml";
                }

                // If neither file exists, the dictionary stays empty without any error.
                if (File.Exists(messages_files)) {
                    XmlDocument doc = new XmlDocument();
                    // Malformed XML makes Load throw, and this constructor does not catch it.
                    doc.Load(messages_files);

                    // Обработка сообщений
                    foreach (XmlNode node in doc.GetElementsByTagName("MESSAGE") ) {
                        XmlAttributeCollection attrs = node.Attributes;
                        if (attrs.Count > 0) {
                            // Идентификатор сообщения
                            string id = attrs["IDN"] != null ? attrs["IDN"].Value : "";
                            // Elements with no IDN attribute, or an empty one, are skipped.
                            if (id != "") {

                                // Тескт сообщения
                                string transl = "";
                                string tooltip = "";
                                if (attrs["TEXT"] != null) {
                                    transl = attrs["TEXT"].Value;
                                }
                                if (attrs["TOOLTIP"] != null) {
                                    tooltip = attrs["TOOLTIP"].Value;
                                }

                                // An entry is kept if either text is non-empty, so the other text
                                // may be stored empty.
                                if (transl != string.Empty || tooltip != string.Empty) {

                                    // Создание информации сообщения
                                    MessageInfo message_info = new MessageInfo(id, transl, tooltip);

                                    // Запись информации сообщения
                                    DictMessages[id] = message_info;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Перевод сообщения
        public string GetTranslation(string id, string default_text) {
            string result_text = default_text;
            if (DictMessages.ContainsKey(id)) {
                // For a known id this returns the stored text even when it is empty. The default
                // applies only to unknown ids.
                result_text = DictMessages[id].transl;
            }

            return result_text;
        }

        // Всплывающая подсказка для сообщения
        public string GetToolTip(string id, string default_text) {
            string result_text = default_text;
            if (DictMessages.ContainsKey(id)) {
                // As with GetTranslation, an entry with only a text returns an empty tooltip, not
                // the default.
                result_text = DictMessages[id].tooltip;
            }

            return result_text;
        }
    }
}
