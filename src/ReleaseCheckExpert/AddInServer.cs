/*
 * Registers a COM add-in with Inventor that defines one button command, puts it in the add-ins tab
 * of each menu-bar command bar, and opens one results window when the button is pressed. Activate
 * keeps the application object and calls AddButton, and Deactivate undoes that work so a later
 * Activate can define the button again. The window is kept in _form and reused until it has been
 * disposed. The button icon is drawn in code and turned into an IPictureDisp through an AxHost
 * subclass.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Inventor;
using Color = System.Drawing.Color;

namespace ReleaseCheckExpert
{
    [Guid("8C2EA0A4-6FAA-4B1F-84EA-E1AE846810D3")]
    [ComVisible(true)]
    public class AddInServer : ApplicationAddInServer
    {
        /// <summary>
        /// The same GUID as the class attribute, in braces; AddButtonDefinition receives it to tie
        /// the command to this add-in.
        /// </summary>
        internal const string ClientId = "{8C2EA0A4-6FAA-4B1F-84EA-E1AE846810D3}";

        /// <summary>
        /// Serves both as the definition's internal name and as the name AddButton looks for in the
        /// tab, so the control is not added twice.
        /// </summary>
        private const string ButtonId = "ReleaseCheckExpert_Run";
        private const string PanelId  = "ReleaseCheckExpert_Panel";

        private Inventor.Application _app;
        private ButtonDefinition _button;
        /// <summary>
        /// Holds at most one window; OnButton creates a new one only when this is null or disposed.
        /// </summary>
        private MainForm _form;

        // ----- ApplicationAddInServer -----

        public void Activate(ApplicationAddInSite addInSiteObject, bool firstTime)
        {
            // Failures are logged, not thrown, so the add-in stays loaded even if it has no
            // button.
            try
            {
                _app = addInSiteObject.Application;
                AddButton();
            }
            catch (Exception ex) { Log.Write("Inventor init failed: " + ex); }
        }

        public void Deactivate()
        {
            // Unloading lets go of the handlers, the window and the button definition, so loading
            // again can define the button anew.
            if (_button != null)
            {
                _button.OnExecute -= OnButton;
                _button.OnHelp -= OnButtonHelp;
                _button.Delete();
                _button = null;
            }
            if (_form != null && !_form.IsDisposed) _form.Close();
            _form = null;
            _app = null;
        }

        private void AddButton()
        {
            try
            {
                // One 32×32 image is passed for both icon arguments; if MakeIcon32 fails, both are
                // null.
                _button = _app.CommandManager.ControlDefinitions.AddButtonDefinition(
                    "Release Check Expert", ButtonId,
                    CommandTypesEnum.kApplicationCommandType, ClientId,
                    "Run release checks", "Checks the drawing set before it is released",
                    MakeIcon32(), MakeIcon32(), ButtonDisplayEnum.kDisplayTextInLearningMode);
                _button.OnExecute += OnButton;
                _button.OnHelp += OnButtonHelp;
            }
            catch (Exception ex) { try { Log.Write("AddButtonDefinition: " + ex); } catch { } }

            // This is a separate try, so a failure while placing the control does not undo the
            // button definition made above.
            try
            {
                CommandBars bars = _app.UserInterfaceManager.CommandBars;
                foreach (CommandBar bar in bars)
                {
                    if (bar.Type != CommandBarTypeEnum.kMenuBarType) continue;
                    CommandBarControls addInsTab = null;
                    // The comparison ignores case, and when several controls match, the last one
                    // wins.
                    foreach (CommandBarControl c in bar.Controls)
                        if (string.Equals(c.InternalName, "AddInsTab", StringComparison.OrdinalIgnoreCase))
                            addInsTab = c.Controls;
                    if (addInsTab == null) continue;

                    bool have = false;
                    // CommandBarControls is a 1-based COM collection, so the index runs from 1 to
                    // Count inclusive.
                    for (int i = 1; i <= addInsTab.Count; i++)
                        if (addInsTab[i].InternalName == ButtonId) have = true;
                    // The button is added only when no control in the tab already has ButtonId as
                    // its name, so activating again does not add a duplicate.
                    if (!have)
                        addInsTab.AddButton(_button, null, null, PanelId, false, CommandBarButtonSizeEnum.kAlwaysSmallIcons);
                }
            }
            catch (Exception ex) { try { Log.Write("menu integration failed: " + ex); } catch { } }
        }

        private void OnButton(NameValueMap context)
        {
            try
            {
                if (_form == null || _form.IsDisposed)
                {
                    _form = new MainForm(_app);
                    // The window is shown without blocking, and the Inventor main frame handle is
                    // wrapped as its owner.
                    _form.Show(new OwnerWindow(new IntPtr(_app.MainFrameHWND)));
                }
                else { _form.WindowState = FormWindowState.Normal; _form.Activate(); }
            }
            catch (Exception ex) { Log.Write("open window failed: " + ex); }
        }

        private void OnButtonHelp(NameValueMap context, out HandlingCodeEnum handlingCode)
        {
            // This is set before the try, so the out parameter has its value even when starting
            // the help page fails and the error is ignored.
            handlingCode = HandlingCodeEnum.kEventHandled;
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = "https://help.example/releasecheck",
                    UseShellExecute = true
                });
            }
            catch { }
        }

        public void ExecuteCommand(int commandID) { }
        public object Automation { get { return null; } }

        /// <summary>
        /// Draws a blue square with three white bars of growing height (8, 12 and 16 pixels) that
        /// all end at y = 23; it returns null if drawing or conversion throws.
        /// </summary>
        private static stdole.IPictureDisp MakeIcon32()
        {
            try
            {
                using (Bitmap b = new Bitmap(32, 32))
                using (Graphics g = Graphics.FromImage(b))
                using (Brush fill = new SolidBrush(Color.FromArgb(30, 90, 200)))
                using (Brush check = new SolidBrush(Color.White))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.FillRectangle(fill, 0, 0, 32, 32);
                    g.FillRectangle(check, 8, 15, 3, 8);
                    g.FillRectangle(check, 13, 11, 3, 12);
                    g.FillRectangle(check, 18, 7, 3, 16);
                    // The conversion happens inside the using blocks, while the bitmap has not yet
                    // been disposed.
                    return (stdole.IPictureDisp)PictureConverter.ToPicture(b);
                }
            }
            catch { return null; }
        }
    }

    /// <summary>
    /// This subclass exists only to reach AxHost's protected static GetIPictureDispFromPicture; the
    /// private constructor means it is never instantiated.
    /// </summary>
    internal sealed class PictureConverter : AxHost
    {
        private PictureConverter() : base("") { }
        public static object ToPicture(Image img)
        {
            return AxHost.GetIPictureDispFromPicture(img);
        }
    }
}
