/*
 * Lets the user edit the gear's parameters in a grid and see the resulting outline drawn beside
 * it. The caller fills the public fields before showing the form, and Load fills the grid and runs
 * a first calculation. Every accepted edit in the value column triggers a recalculation, which
 * stores new parameter XML, geometry XML and error text in the private fields and redraws the
 * preview. OK copies those results and the window layout into the public fields, while Cancel
 * leaves them as the caller set them. clsGlobal.Rm must be set before the form loads, because Load
 * reads all its captions through it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace Gear
{
    /// <summary>
    /// The parameter dialog of the gear: the parameters for editing and a preview of the outline
    /// </summary>
    public class dlgGear : Form
    {
        /// <summary>
        /// Parameters, layout, geometry and error text: as given when the dialog opens, the
        /// edited ones after OK
        /// </summary>
        public string xmlParameter = "";
        /// <summary>
        /// Holds one Layout element with x, y, width and height attributes; when it is empty the
        /// form opens centred on screen.
        /// </summary>
        public string xmlLayout = "";
        public string xmlGeometry = "";
        public string S_Error = "";

        /// <summary>
        /// True when the dialog was closed with OK
        /// </summary>
        public bool B_RetVal;

        /// <summary>
        /// The gear of the values shown, null when they give none
        /// </summary>
        private gears_obj m_Gear;

        /// <summary>
        /// Results of the last calculation, taken over on OK
        /// </summary>
        private string m_xmlParameterNew = "";
        /// <summary>
        /// Stays empty when the last calculation gave no gear, so OK then hands back empty
        /// geometry.
        /// </summary>
        private string m_xmlGeometryNew = "";
        private string m_ErrorNew = "";

        private DataGridView m_Grid;
        private Panel m_Preview;
        private Label m_lblError;
        private Button m_btnOk;
        private Button m_btnCancel;

        public dlgGear()
        {
            InitializeComponent();
        }

        private void dlgGear_Load(object sender, EventArgs e)
        {
            // Rm is read without a null check, so the resource manager has to exist before the
            // form is shown.
            Text = clsGlobal.Rm.GetString("DlgTitle");
            m_Grid.Columns[0].HeaderText = clsGlobal.Rm.GetString("ColName");
            m_Grid.Columns[1].HeaderText = clsGlobal.Rm.GetString("ColValue");
            m_btnOk.Text = clsGlobal.Rm.GetString("BtnOk");
            m_btnCancel.Text = clsGlobal.Rm.GetString("BtnCancel");

            // Runs before the grid is filled; malformed layout XML makes LoadXml throw here and
            // aborts the load.
            LayoutLoad();

            // The values given, defaults for those missing
            var gearcal = new clsGear();
            // The reset puts every parameter at its default, so any name missing from the given
            // XML keeps that default.
            gearcal.GearReset(0);
            gearcal.XmlParameterLoad(ref xmlParameter);
            foreach (string name in clsGear.ParameterNames)
            {
                // The Tag holds the parameter name, and Recalculate reads values by this tag
                // rather than by the localized caption in column 0.
                int row = m_Grid.Rows.Add(clsGlobal.Rm.GetString(name), gearcal.ValGetStdStr(name));
                m_Grid.Rows[row].Tag = name;
            }

            Recalculate();
            // The caller's error text replaces the label text Recalculate just set, until the next
            // edit recalculates.
            if (!string.IsNullOrEmpty(S_Error))
            {
                m_lblError.Text = S_Error;
            }

            // The handlers are attached only after the grid is filled and the first calculation is
            // done, so only later edits trigger validation and recalculation.
            m_Grid.CellValidating += Grid_CellValidating;
            m_Grid.CellValueChanged += Grid_CellValueChanged;
        }

        /// <summary>
        /// Computes the gear of the values shown, the same steps as Gear.Calculate, and redraws
        /// the preview
        /// </summary>
        private void Recalculate()
        {
            using (new WaitCursor())
            {
                var gearcal = new clsGear();
                gearcal.GearReset(0);
                foreach (DataGridViewRow row in m_Grid.Rows)
                {
                    // An empty cell is passed as "", because Convert.ToString turns a null value
                    // into an empty string.
                    gearcal.ValSetStdStr((string)row.Tag, Convert.ToString(row.Cells[1].Value));
                }
                gearcal.ParaCal("");

                var gear = new gears_obj();
                m_xmlGeometryNew = "";
                // Because of the short-circuit, GearDrawEntities runs only when GearGeoCal
                // succeeds; if either step fails, there is no preview and the label shows "errval:
                // errdes".
                if (gearcal.GearGeoCal(ref gear, 0) && gearcal.GearDrawEntities(ref gear))
                {
                    m_Gear = gear;
                    gearcal.XmlGeometrySave(ref gear, ref m_xmlGeometryNew);
                    m_ErrorNew = "";
                }
                else
                {
                    m_Gear = null;
                    m_ErrorNew = gearcal.ValGetStdStr("errval") + ": " + gearcal.ValGetStdStr("errdes");
                }
                // Parameters are saved whether or not the gear was built, so OK returns the edited
                // values even when they give no gear.
                gearcal.XmlParameterSave(ref m_xmlParameterNew);
                m_lblError.Text = m_ErrorNew;
            }
            // Invalidate only queues a repaint; Preview_Paint then draws m_Gear as it is now.
            m_Preview.Invalidate();
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only numbers are accepted as values
            double value;
            // Parsing uses the invariant culture, so "1.5" is accepted and "1,5" rejected whatever
            // the system locale is; cancelling keeps the editor open on the bad text.
            if (e.ColumnIndex == 1 && !double.TryParse(Convert.ToString(e.FormattedValue), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                e.Cancel = true;
            }
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is the header row, which holds no value.
            if (e.RowIndex >= 0 && e.ColumnIndex == 1)
            {
                Recalculate();
            }
        }

        private void Preview_Paint(object sender, PaintEventArgs e)
        {
            // A failed calculation leaves the preview blank.
            if (m_Gear == null)
                return;

            // Scaled so that the tip circle fits, y upwards
            double rmax = 0;
            foreach (gears_piece piece in m_Gear.Pieces)
            {
                foreach (double r in piece.R)
                    rmax = Math.Max(rmax, r);
            }
            // The largest radius is scaled to 45% of the smaller panel side, so the outline spans
            // 90% of it; for a 300x300 panel and rmax 50, scale = 300 * 0.45 / 50 = 2.7 pixels per
            // unit.
            float scale = (float)(Math.Min(m_Preview.Width, m_Preview.Height) * 0.45 / rmax);
            float cx = m_Preview.Width / 2f, cy = m_Preview.Height / 2f;

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var pen = new Pen(Color.Black, 1))
            {
                foreach (gears_entity ent in m_Gear.Entities)
                {
                    if (ent.Type == gears_entity_type.Arc)
                    {
                        float r = (float)ent.R * scale;
                        // Y is subtracted because screen y grows downward while the gear's y grows
                        // upward.
                        float x = cx + (float)ent.X[0] * scale, y = cy - (float)ent.Y[0] * scale;
                        // GDI+ measures arc angles clockwise, so both angles are negated; A1 30
                        // and A2 90 give a start of -30 and a sweep of -60. Arcs with zero radius
                        // or zero sweep are skipped.
                        if (r > 0 && ent.A2 != ent.A1)
                            e.Graphics.DrawArc(pen, x - r, y - r, 2 * r, 2 * r, (float)-ent.A1, (float)-(ent.A2 - ent.A1));
                    }
                    else
                    {
                        var pts = new PointF[ent.X.Count];
                        for (int i = 0; i < pts.Length; i++)
                            pts[i] = new PointF(cx + (float)ent.X[i] * scale, cy - (float)ent.Y[i] * scale);
                        e.Graphics.DrawLines(pen, pts);
                    }
                }
            }
        }

        private void Preview_Resize(object sender, EventArgs e)
        {
            // The scale depends on the panel size, so every resize needs a full redraw.
            m_Preview.Invalidate();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // A cell still in edit is taken over first
            m_Grid.EndEdit();

            // EndEdit may commit a pending value and recalculate first, so the fields copied here
            // reflect that last edit.
            xmlParameter = m_xmlParameterNew;
            xmlGeometry = m_xmlGeometryNew;
            S_Error = m_ErrorNew;
            // The layout is written back only on OK; Cancel leaves xmlLayout as it was given.
            LayoutSave();
            B_RetVal = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            B_RetVal = false;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Window position and size from xmlLayout: &lt;Layout x="" y="" width="" height="" /&gt;
        /// </summary>
        private void LayoutLoad()
        {
            if (xmlLayout == "")
                return;

            var doc = new XmlDocument();
            doc.LoadXml(xmlLayout);
            XmlElement el = doc.DocumentElement;
            int x, y, width, height;
            // All four attributes must parse as integers, otherwise the designer's centred
            // position is kept.
            if (int.TryParse(el.GetAttribute("x"), out x) && int.TryParse(el.GetAttribute("y"), out y) &&
                int.TryParse(el.GetAttribute("width"), out width) && int.TryParse(el.GetAttribute("height"), out height))
            {
                // Manual start is needed for the Location set here to take effect.
                StartPosition = FormStartPosition.Manual;
                Location = new Point(x, y);
                Size = new Size(width, height);
            }
        }

        private void LayoutSave()
        {
            var doc = new XmlDocument();
            XmlElement el = doc.CreateElement("Layout");
            // The invariant culture gives output such as x="100" y="50" width="626" height="357",
            // which LayoutLoad parses back.
            el.SetAttribute("x", Location.X.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("y", Location.Y.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("width", Size.Width.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("height", Size.Height.ToString(CultureInfo.InvariantCulture));
            doc.AppendChild(el);
            xmlLayout = doc.OuterXml;
        }

        /// <summary>
        /// Creates and lays out the controls of the form
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Grid = new System.Windows.Forms.DataGridView();
            this.m_Preview = new System.Windows.Forms.Panel();
            this.m_lblError = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_Grid
            // 
            this.m_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Grid.AllowUserToAddRows = false;
            this.m_Grid.AllowUserToDeleteRows = false;
            this.m_Grid.RowHeadersVisible = false;
            this.m_Grid.ColumnCount = 2;
            this.m_Grid.Columns[0].ReadOnly = true;
            this.m_Grid.Columns[0].Width = 190;
            this.m_Grid.Columns[1].Width = 80;
            this.m_Grid.Location = new System.Drawing.Point(12, 12);
            this.m_Grid.Name = "m_Grid";
            this.m_Grid.Size = new System.Drawing.Size(290, 300);
            this.m_Grid.TabIndex = 0;
            // 
            // m_Preview
            // 
            this.m_Preview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Preview.BackColor = System.Drawing.Color.White;
            this.m_Preview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Preview.Location = new System.Drawing.Point(314, 12);
            this.m_Preview.Name = "m_Preview";
            this.m_Preview.Size = new System.Drawing.Size(300, 300);
            this.m_Preview.TabIndex = 1;
            this.m_Preview.Paint += new System.Windows.Forms.PaintEventHandler(this.Preview_Paint);
            this.m_Preview.Resize += new System.EventHandler(this.Preview_Resize);
            // 
            // m_lblError
            // 
            this.m_lblError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblError.ForeColor = System.Drawing.Color.Red;
            this.m_lblError.Location = new System.Drawing.Point(12, 322);
            this.m_lblError.Name = "m_lblError";
            this.m_lblError.Size = new System.Drawing.Size(420, 23);
            this.m_lblError.TabIndex = 2;
            // 
            // m_btnOk
            // 
            this.m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOk.Location = new System.Drawing.Point(446, 320);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(80, 25);
            this.m_btnOk.TabIndex = 3;
            this.m_btnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.Location = new System.Drawing.Point(534, 320);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(80, 25);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // dlgGear
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(626, 357);
            this.Controls.Add(this.m_Grid);
            this.Controls.Add(this.m_Preview);
            this.Controls.Add(this.m_lblError);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "dlgGear";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.dlgGear_Load);
            this.ResumeLayout(false);
        }
    }
}
