/*
 * Holds the settings and dialog parameters that a COM host passes in, shows a Form1 dialog on its
 * own message loop, and passes the user's choice back through ref parameters. SetupLoggerPaths has
 * to run first, because InitValues, Activate, ActivateACVision and set_color_info all write to
 * m_logger before doing anything else. A host then calls InitValues, then Activate or
 * ActivateACVision; Run does the same with fixed values, using whatever paths the fields already
 * hold. The form gets this instance, so the fields are the shared state between caller and dialog.
 * The static size and location carry the window geometry from one dialog to the next.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;

namespace EldaTo {
    /// <summary>
    /// The fixed GUID keeps the COM class identity the same every time the class is registered.
    /// AutoDual exposes a class interface for both early- and late-bound callers. Members marked
    /// ComVisible(false) stay out of that interface, so of the methods declared here only the five
    /// marked ComVisible(true) can be called through COM.
    /// </summary>
    [Guid("62519924-26A8-3770-9F82-0A0BC26EE708")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class EldaTo {

        /// <summary>
        /// These defaults hold until InitValues overwrites them. Run passes these same fields back
        /// into InitValues, so values that Program sets from the command line survive that call.
        /// </summary>
        private string _source = @"d:\devrev\oc_release\scripts\public\trunk\opticam\posts3\opticam_wire_version1.opticamdb";
        private string _scheme_table_name = "tech_scheme_standard";
        private string _machine_table_name = "std_standard";
        private string _machine_modell = "";
        private string _machine_settings_path = @"d:\devrev\oc_release\scripts\public\trunk\opticam\posts3\mitsubishi\settings.xml";
        private string _opticam_settings_path = "";
        private string _message_path = @"d:\devrev\oc_release\scripts\common\trunk\opticam\wire\messages";
        private string _message_file = "EldaTo";
        /// <summary>
        /// This is the same language name that MessageManager falls back to when the requested
        /// translation file is missing.
        /// </summary>
        private string _language = "eng English";
        private string _user_tech_name = "DEF";
        private string _pocket_tech_name = "";

        /// <summary>
        /// Activate and ActivateACVision copy their arguments into these fields before the form
        /// opens. After OK outside SAVE mode, scheme and the tech names are read back from them.
        /// </summary>
        private string _scheme = "";
        private string _material_type = "";
        private string _wire_type = "";
        private string _diameter = "";
        private string _height = "";
        /// <summary>
        /// The default is opaque mid-grey. Each activation replaces it with the result of GetColor,
        /// and set_color_info replaces it again.
        /// </summary>
        private Color _color = Color.FromArgb(255, 125, 125, 125);
        private int _material_key = 0;
        private int _wire_key = 0;
        private double _height_tolerance = 0.0;
        private double _extra_clearance = 0.0;
        private int _units_type = 0;

        /// <summary>
        /// Activate sets this false and ActivateACVision sets it true at entry, so it reflects
        /// whichever of the two ran last.
        /// </summary>
        private bool _is_acvision = false;

        /// <summary>
        /// This is replaced on each activation and never cleared. After a dialog closes it still
        /// refers to that closed form, and set_color_info and SetFormDimension act on whatever it
        /// holds.
        /// </summary>
        private Form1 my_form;

        /// <summary>
        /// InitValues rebuilds this on every call from its units_type argument.
        /// </summary>
        private UnitConverter unitConverter;

        /// <summary>
        /// These are assigned only in SetupLoggerPaths. The other COM methods call m_logger outside
        /// their try blocks, so calling them first throws NullReferenceException straight to the
        /// caller.
        /// </summary>
        private IFileLoggerOptions m_fileLoggerOptions;
        private IFileLoggerProvider m_loggerProvider;
        private FileLogger m_logger;    // Реализация, полагаемся на то, что здесь одна имплементация FileLogger

        [ComVisible(false)]
        public string source {
            get { return _source; }
            set { _source = value; }
        }

        [ComVisible(false)]
        public string table_name {
            get { return _scheme_table_name; }
            set { _scheme_table_name = value; }
        }

        [ComVisible(false)]
        public double height_tolerance {
            get { return _height_tolerance; }
            set { _height_tolerance = value; }
        }

        [ComVisible(false)]
        public string machine_table_name {
            get { return _machine_table_name; }
            set { _machine_table_name = value; }
        }

        [ComVisible(false)]
        public string user_tech_name {
            get { return _user_tech_name; }
            set { _user_tech_name = value; }
        }

        [ComVisible(false)]
        public string pocket_tech_name {
            get { return _pocket_tech_name; }
            set { _pocket_tech_name = value; }
        }

        [ComVisible(false)]
        public string height {
            get { return _height; }
            set { _height = value; }
        }

        [ComVisible(false)]
        public string diameter {
            get { return _diameter; }
            set { _diameter = value; }
        }

        [ComVisible(false)]
        public double extra_clearance {
            get { return _extra_clearance; }
            set { _extra_clearance = value; }
        }

        /// <summary>
        /// This holds an ActivationMode value as an int. IsActivationModeSave and
        /// IsActivationModeSearch compare against it, and the backing field _mode is declared
        /// further down.
        /// </summary>
        [ComVisible(false)]
        public int mode {
            get { return _mode; }
            set { _mode = value; }
        }

        [ComVisible(false)]
        public string scheme {
            get { return _scheme; }
            set { _scheme = value; }
        }

        [ComVisible(false)]
        public string material_type {
            get { return _material_type; }
            set { _material_type = value; }
        }

        [ComVisible(false)]
        public string wire_type {
            get { return _wire_type; }
            set { _wire_type = value; }
        }

        [ComVisible(false)]
        public int material_key {
            get { return _material_key; }
            set { _material_key = value; }
        }

        [ComVisible(false)]
        public int wire_key {
            get { return _wire_key; }
            set { _wire_key = value; }
        }

        [ComVisible(false)]
        public string machine_modell {
            get { return _machine_modell; }
            set { _machine_modell = value;  }
        }

        [ComVisible(false)]
        public string machine_settings_path {
            get { return _machine_settings_path; }
            set { _machine_settings_path = value; }
        }

        [ComVisible(false)]
        public string opticam_settings_path {
            get { return _opticam_settings_path; }
            set { _opticam_settings_path = value; }
        }

        [ComVisible(false)]
        public int units_type {
            get { return _units_type; }
            set { _units_type = value; }
        }

        [ComVisible(false)]
        public Color color {
            get { return _color; }
            set { _color = value; }
        }

        [ComVisible(false)]
        public string message_path {
            get { return _message_path; }
            set { _message_path = value; }
        }

        [ComVisible(false)]
        public string message_file {
            get { return _message_file; }
            set { _message_file = value; }
        }

        [ComVisible(false)]
        public string language {
            get { return _language; }
            set { _language = value; }
        }

        [ComVisible(false)]
        public bool is_acvision {
            get { return _is_acvision; }
            set { _is_acvision = value; }
        }

        /// <summary>
        /// InitValues resets this to false. Apart from this property's setter, no other code shown
        /// here assigns it.
        /// </summary>
        private bool _form_init = false;

        [ComVisible(false)]
        public bool form_init {
            get { return _form_init; }
            set { _form_init = value; }
        }

        /// <summary>
        /// set_color_info stores the raw shininess and transparency arguments here without clamping
        /// them.
        /// </summary>
        private int _shininess = 0;

        private int _transparency = 0;

        private int _mode = 0;
        /// <summary>
        /// LOAD, SAVE and SEARCH have the values 0, 1 and 2. Program's Run(0) therefore opens the
        /// dialog in LOAD mode.
        /// </summary>
        public enum ActivationMode { LOAD, SAVE, SEARCH};

        /// <summary>
        /// Because these are static, they are shared by every instance in the process. Each dialog
        /// starts with the geometry the previous one closed with, and the first one opens at
        /// 1000x600 at (50,50).
        /// </summary>
        private static Size size = new Size(1000, 600);
        private static Point location = new Point(50, 50);

        //-------------------------------------------------------------------
        public EldaTo() {

        }

        //-------------------------------------------------------------------
        [ComVisible(false)]
        public void Run(int mode) {

            // Состояние
            int state = 1;

            // Выбранная схема
            string scheme = "";

            // Имя технологического файла
            string user_tech_name = "DEF";

            // Activate writes its ref outputs into these locals, which are then dropped, so Run
            // returns nothing to its caller. Run also needs SetupLoggerPaths to have been called,
            // since InitValues logs.
            int material_key = 10000;
            int wire_key = 1000;

            // Инициализация параметров
            InitValues(_source, _scheme_table_name, _machine_table_name, _machine_modell, _machine_settings_path, _opticam_settings_path, _message_path, _message_file, _language, _units_type);

            // Открытие формы
            Activate(ref state, ref scheme, mode, ref user_tech_name, "10.0", "20.0", 0.0, "Steel", "Brass", material_key, wire_key, 0, 0.0);
        }

        //-------------------------------------------------------------------
        [ComVisible(false)]
        private Color GetColor(int filter) {

            // Color.Empty is the result only for the special filter value outside SAVE mode.
            Color color = Color.Empty;

            // The unchecked cast turns the literal, which exceeds int.MaxValue, into a negative
            // int. Only this exact value takes the first branch; every other value is decoded as
            // bytes.
            if (filter == unchecked((int)0xff000000)) {

                // Для режима глобального сохранения цветом по умолчанию выбираем белый цвет
                if (IsActivationModeSave()) {
                    color = Color.White;
                }
            } else {
                // This takes the three low bytes of filter; the top byte is ignored. For example,
                // 0x00336699 gives blue=0x99, green=0x66 and red=0x33.
                int blue = (filter & 0xff);
                int green = (filter & 0xff00) >> 8;
                int red = (filter & 0xff0000) >> 16;
                // Color.FromArgb(int, int, int) takes red, green, blue in that order and sets
                // alpha to 255. So the low byte becomes the red channel: 0x00336699 gives R=0x99,
                // G=0x66, B=0x33, 0xff336699 gives the same colour, and 0 gives opaque black.
                color = Color.FromArgb(blue, green, red);
            }

            return color;
        }

        //-------------------------------------------------------------------
        [ComVisible(true)]
        public void SetupLoggerPaths(string directory, string file) {
            // Each call replaces the options, provider and logger. For example, directory set to
            // the temp folder with file "EldaTo" logs to EldaTo.net.log in that folder.
            m_fileLoggerOptions    = new FileLoggerOptions();
            m_fileLoggerOptions.FilePath = file + ".net.log";
            m_fileLoggerOptions.FolderPath = directory;
            m_fileLoggerOptions.EnableDefaultLogLevels();
            m_loggerProvider    = new FileLoggerProvider(m_fileLoggerOptions);
            // The cast throws InvalidCastException if the provider returns any other ILogger-style
            // type.
            m_logger             = (FileLogger)m_loggerProvider.CreateLogger();
            m_logger.LogInfo("Init logger....");
            m_logger.LogInfo("Executing assembly path: {0}", Assembly.GetExecutingAssembly().Location);
        }

        //-------------------------------------------------------------------
        [ComVisible(true)]
        public void InitValues(
            string source, string scheme_table, string machine_table_name, string machine_modell,
            string machine_settings_path, string opticam_settings_path,
            string message_path, string message_file, string language,
            int units_type
            ) {

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // A new converter is built on each call, so changing units_type only takes effect
            // through InitValues.
            unitConverter = new UnitConverter(units_type);

            // These assignments only store the values; nothing here checks that the paths exist.
            _source = source;
            _scheme_table_name = scheme_table;
            _machine_table_name = machine_table_name;
            _machine_modell = machine_modell;
            _machine_settings_path = machine_settings_path;
            _opticam_settings_path = opticam_settings_path;
            _message_path = message_path;
            _message_file = message_file;
            _language = language;
            _units_type = units_type;

            // Clearing this lets the next form start with form_init false, even if an earlier form
            // set it.
            _form_init = false;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(),
                "_source = {0}, _scheme_table_name = {1}, _machine_table_name = {2}, _machine_modell = {3}, _machine_settings_path = {4}, _opticam_settings_path = {5}, _message_path = {6}, _message_file = {7}, _language = {8}, _units_type = {9}, _form_init = {10}", 
                _source, _scheme_table_name, _machine_table_name, _machine_modell, _machine_settings_path, _opticam_settings_path, _message_path, _message_file, _language, _units_type, _form_init);

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        //-------------------------------------------------------------------
        [ComVisible(true)]
        public void Activate(ref int state, ref string scheme, int mode, ref string user_tech_name,
            string diameter, string height, double extra_clearance, string material_type, string wire_type, int material_key, int wire_key,
            int colorFilter, double tolerance
            ) {

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");
            try {
                // Resetting this keeps a true value left by an earlier ActivateACVision from
                // carrying into this dialog.
                _is_acvision = false;
           
                // Установка режима открытия формы
                this.mode = mode;

                // Сброс выбранной пользователем схемы
                scheme = "";

                // Сброс состояния
                state = 1;

                // The form reads these values through the instance it receives below.
                this.user_tech_name = user_tech_name;

                this.height = height;
                this.diameter = diameter;
                this.extra_clearance = extra_clearance;
                this.material_type = material_type;
                this.wire_type = wire_type;
                this.material_key = material_key;
                this.wire_key = wire_key;
                this.height_tolerance = tolerance;

                // Настройка цвета
                color = GetColor(colorFilter);

                m_logger.LogInfo(MethodBase.GetCurrentMethod(),
                    "is_acvision = {0}, mode = {1}, scheme = {2}, state = {3}, user_tech_name = {4}, height = {5}, diameter = {6}, extra_clearance = {7}, material_type = {8}, wire_type = {9}, material_key = {10}, wire_key = {11}, colorFilter = {12:X}, height_tolerance = {13}, color = {14}", 
                    is_acvision, this.mode, scheme, state, this.user_tech_name, this.height, this.diameter, this.extra_clearance, this.material_type, this.wire_type, this.material_key, this.wire_key, colorFilter, height_tolerance, color);

                // Создание формы
                my_form = new Form1(this, m_logger);
                // ApplicationContext ends its message loop when my_form closes. Application.Run
                // therefore blocks until then, which makes this call modal for the COM caller.
                ApplicationContext context = new ApplicationContext(my_form);

                // Определение размера и расположения исходя из сохраненных значений
                my_form.Size = size;
                // This reapplies the static geometry saved by the previous dialog.
                my_form.Location = location;

                Application.Run(context);

                // DialogResult is still readable after the form has closed and the loop has ended.
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Dialog closed with result '{0}'", my_form.DialogResult.ToString());

                // Сохранение размера и расположения
                size = my_form.Size;
                // This only runs on a normal return. If the try block throws, the saved geometry
                // keeps its earlier values.
                location = my_form.Location;

                // Only OK sets state to 0; any other close leaves state 1 and scheme empty. In
                // SAVE mode, OK still gives state 0, but scheme stays empty and user_tech_name
                // keeps the caller's input.
                if (my_form.DialogResult == DialogResult.OK) {

                    state = 0;
                    if (!IsActivationModeSave()) {
                        scheme = this.scheme;
                        user_tech_name = this.user_tech_name;
                    }
                }

            } catch (Exception exception) {
                // Exceptions from the form are logged and shown in a message box, not rethrown.
                // The caller sees a normal return with state 1.
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", exception.Message);
                m_logger.LogException(exception.StackTrace);
                MessageBox.Show("EldaTo Runtime exception:\n\n" + exception.Message, "Error");
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return state = {0}, scheme = {1}, user_tech_name = {2}", state, scheme, user_tech_name);
        }

        //-------------------------------------------------------------------
        [ComVisible(true)]
        public void ActivateACVision(
            ref int state,
            ref string scheme,
            int mode,
            ref string user_tech_name,
            ref string pocket_tech_name,

            string diameter,
            string height,
            double extra_clearance,
            string material_type,
            string wire_type,
            int material_key,
            int wire_key,
            int colorFilter,
            double tolerance
            ) {

            // This follows the same flow as Activate, but also takes pocket_tech_name in and hands
            // it back on OK outside SAVE mode.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");
            try {
                // Setting this to true lets the form and later code tell this entry apart from
                // Activate.
                _is_acvision = true;
           
                // Установка режима открытия формы
                this.mode = mode;

                // Сброс выбранной пользователем схемы
                scheme = "";

                // Сброс состояния
                state = 1;

                this.user_tech_name = user_tech_name;
                // Activate has no such input, so after Activate this keeps whatever value an
                // earlier call set.
                this.pocket_tech_name = pocket_tech_name;

                this.height = height;
                this.diameter = diameter;
                this.extra_clearance = extra_clearance;
                this.material_type = material_type;
                this.wire_type = wire_type;
                this.material_key = material_key;
                this.wire_key = wire_key;
                this.height_tolerance = tolerance;

                // Настройка цвета
                color = GetColor(colorFilter);

                m_logger.LogInfo(MethodBase.GetCurrentMethod(),
                    "is_acvision = {0}, mode = {1}, scheme = {2}, state = {3}, user_tech_name = {4}, height = {5}, diameter = {6}, extra_clearance = {7}, material_type = {8}, wire_type = {9}, material_key = {10}, wire_key = {11}, colorFilter = {12:X}, height_tolerance = {13}, color = {14}", 
                    is_acvision, this.mode, scheme, state, this.user_tech_name, this.height, this.diameter, this.extra_clearance, this.material_type, this.wire_type, this.material_key, this.wire_key, colorFilter, height_tolerance, color);

                // Создание формы
                my_form = new Form1(this, m_logger);
                ApplicationContext context = new ApplicationContext(my_form);

                // Определение размера и расположения исходя из сохраненных значений
                my_form.Size = size;
                my_form.Location = location;

                Application.Run(context);

                // As in Activate, the geometry and outputs below depend on the loop returning
                // normally.
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Application.Run() returned {0}", my_form.DialogResult.ToString());

                // Сохранение размера и расположения
                size = my_form.Size;
                location = my_form.Location;

                if (my_form.DialogResult == DialogResult.OK) {

                    state = 0;
                    if (!IsActivationModeSave()) {
                        scheme = this.scheme;
                        user_tech_name = this.user_tech_name;
                        // This is returned only here, alongside scheme and user_tech_name.
                        pocket_tech_name = this.pocket_tech_name;
                    }
                }

            } catch (Exception exception) {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", exception.Message);
                m_logger.LogException(exception.StackTrace);
                MessageBox.Show("EldaTo Runtime exception:\n\n" + exception.Message, "Error");
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Return values: state = {0}, scheme = {1}, user_tech_name = {2}, pocket_tech_name = {3}", state, scheme, user_tech_name, pocket_tech_name);
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        //-------------------------------------------------------------------
        [ComVisible(true)]
        public void set_color_info(int transp, int red, int green, int blue, int shin) {

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");
            // Nothing changes unless a form has been created and its m_modifiedRow is zero or
            // greater. Since my_form is never cleared, the form may already be closed.
            if (my_form != null && my_form.m_modifiedRow >= 0) {

                // Alpha is transparency inverted and clamped to 0..255. For example, transp 100
                // gives 155, transp 300 gives -45 and then 0, and transp -10 gives 265 and then
                // 255.
                int alpha = 255 - transp;

                if (alpha < 0) {
                    alpha = 0;
                }

                if (alpha > 255) {
                    alpha = 255;
                }

                // Setup color
                color = Color.FromArgb(alpha, red, green, blue);

                // These keep the unclamped inputs, so _transparency can lie outside 0..255.
                _shininess = shin;
                _transparency = transp;

                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "color = {0}, _shininess = {1}, _transparency = {2}", color, _shininess, _transparency);

                // This pushes the new colour into the cell of the modified row.
                my_form.DataGridView_SetColorCell(color, my_form.m_modifiedRow, false, true);

            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        //-------------------------------------------------------------------
        [ComVisible(false)]
        public void SetFormDimension() {
            // This throws NullReferenceException if no activation has created a form yet.
            my_form.Size = size;
            my_form.Location = location;
        }

        //-------------------------------------------------------------------
        [ComVisible(false)]
        public bool IsActivationModeSave() {
            // This is true when mode is 1.
            return (mode == (int)EldaTo.ActivationMode.SAVE);
        }

        //-------------------------------------------------------------------
        [ComVisible(false)]
        public bool IsActivationModeSearch() {
            // This is true when mode is 2.
            return (mode == (int)EldaTo.ActivationMode.SEARCH);
        }

        //-------------------------------------------------------------------
        [ComVisible(false)]
        public void DoIt() {
        }
    }
}
