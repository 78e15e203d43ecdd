// Tests of the delivery program's Zones, Reports, Help, About and Exit as their user works them from
// the main window, behind the licence check, against ServiceHost started with the tests' own data
// (TestData.Zones.xml).
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CALBETEC.Mercury.Applications.AppDelivery;
using CALBETEC.Mercury.Applications.AppDelivery.DeliveryWebAPI;
using CALBETEC.Mercury.Common;
using Xunit;
using static AppDelivery.Tests.ProgramWindows;

namespace AppDelivery.Tests
{
    /// <summary>
    /// The service host with the zone data.
    /// </summary>
    public sealed class ZoneHostFixture : ServiceHostFixture
    {
        public ZoneHostFixture() : base("TestData.Zones.xml")
        {
        }
    }

    [CollectionDefinition("Zones")]
    public class ZoneCollection : ICollectionFixture<ZoneHostFixture>
    {
    }

    /// <summary>
    /// Each test works on its own rows: a new zone (the zone job), Chatham (postal codes), Lakeside
    /// and Old Mill (save and load).
    /// </summary>
    [Collection("Zones")]
    public class ZoneJobTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        private readonly DeliverySnapshotUI _window;

        /// <summary>
        /// Opens the main window as StartApplication does once the licence check and sign-in have
        /// passed, with the rights to keep zones and open reports.
        /// </summary>
        public ZoneJobTests()
        {
            // Common is static, so these values are set before the window is built and stay in
            // force for every later test. xUnit builds a new instance for each test, so each test
            // gets a fresh main window.
            Common.EmployeeID = 1;
            Common.Permissions = new[]
            {
                new Permission(MercuryResource.DELIVERY_ZONES, PermissionLevel.FULL),
                new Permission(MercuryResource.DELIVERY_REPORTS, PermissionLevel.FULL)
            };
            // The window is created on the xUnit thread. That thread then owns the window and
            // pumps its messages inside AsUser.
            _window = new DeliverySnapshotUI();
            _window.IntializeForm();
            _window.Show();
            // WaitFor takes MainWindowReady, which treats an enabled refresh button as the sign
            // that loading has finished. It runs on this thread, which owns the window.
            WaitFor(MainWindowReady, "the main window's first load");
        }

        public void Dispose()
        {
            // The Exit test has already closed the main window, and closing a shown form disposes
            // it. So the window is only closed here when it is still alive.
            if (!_window.IsDisposed)
            {
                _window.Close();
                _window.Dispose();
            }
        }

        /// <summary>
        /// The user thread only records values in local variables. The asserts run after AsUser
        /// returns, once any left-over windows have been shut.
        /// </summary>
        [Fact]
        public void Zones_FromTheToolbar_ShowTheZonesAndSaveANewAddressZoneVerifiedThroughTheCityAndAddressChoices()
        {
            string[] shapes = null;
            string lakeside = null;
            string nameError = null;
            string[] cities = null;
            string[] candidates = null;
            string pool = null;
            string saved = null;
            AsUser(() =>
            {
                ZoneCreationUI zones = OpenZones();
                // ActiveMap and Shapes are read by reflection, so the map control's types are
                // never named here. The shape names must equal exactly one entry, "4".
                shapes = On(zones, () => Names(Property(Property(Field<Control>(zones, "axMappoint"), "ActiveMap"), "Shapes")));
                ChooseZone(zones, "Lakeside (LS)");
                // These are read through Text and Field inside On, so they run on the form's
                // thread. Joined they give, for example, "Address|Tax exempt|42 LAKE SHORE
                // DR|Address".
                lakeside = On(zones, () => string.Join("|", Text(zones, "cboZoneCreationType"), Text(zones, "cboDeliveryTaxCode"),
                    Text(zones, "txtStreet"), Field<TabControl>(zones, "tabZoneInfo").TabPages[0].Text));

                Press(zones, "cmdCreateZone");
                // The zone list shows no name for All Zones, so the clear prompt comes first.
                Answer("Yes");
                Choose(zones, "cboZoneCreationType", "Address");
                Type(zones, "txtZoneCode", "CA");
                Choose(zones, "cboDeliveryTaxCode", "Tax exempt");
                Type(zones, "txtDeliveryCharge", "6.50");
                Type(zones, "txtStreet", "1 Capitol");
                Type(zones, "txtPostalCode", "62701");
                // A pool zone: the user takes none of the addresses found for its pool address,
                // and keeps it as typed.
                Choose(zones, "cboDeliveryType", "Pool");
                // Selects the pool address tab, as the user would, before typing into its boxes.
                On(zones, () => Field<TabControl>(zones, "tabZoneInfo").SelectedTab = Field<TabPage>(zones, "tpgPoolAddress"));
                Type(zones, "txtPoolStreet", "9 NOWHERE RD");
                Type(zones, "txtPoolPostalCode", "62703");
                Press(zones, "cmdSave");
                // The save is refused because no zone name was given. The wait for Save to be
                // enabled again marks the end of that attempt, after which the error at the name
                // box can be read.
                Until(() => On(zones, () => Field<Button>(zones, "cmdSave").Enabled), "the refused save");
                nameError = On(zones, () => Field<ErrorProvider>(zones, "zoneError").GetError(Field<Control>(zones, "txtZoneName")));

                Type(zones, "txtZoneName", "Capitol Area");
                Press(zones, "cmdSave");
                // The postal code is in two cities: the user takes one...
                CityRegionSelectorUI city = Opened<CityRegionSelectorUI>();
                ListView cityList = Field<ListView>(city, "listViewAddress");
                // Each entry is the city text plus the third column, for example
                // "SPRINGFIELD|62701".
                cities = On(city, () => cityList.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[2].Text).ToArray());
                // The item's bounds are read on the dialog's thread, then passed to the form's own
                // MouseDown handler.
                PressItem(city, "listViewAddress_MouseDown", cityList, On(city, () => cityList.Items.Cast<ListViewItem>().First(i => i.Text == "SPRINGFIELD").Bounds));
                Press(city, "cmdOK");
                // ...and, the street being inexact, one of the addresses found there.
                AddressVerificationUI address = Opened<AddressVerificationUI>();
                DataGrid matches = Field<DataGrid>(address, "grdMatches");
                // The first two columns of the grid's DataTable, for example "1 CAPITOL
                // AVE|SPRINGFIELD".
                candidates = On(address, () => ((DataTable)matches.DataSource).Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]).ToArray());
                // This relies on the grid showing rows in table order, so the index in candidates
                // is the row to click. For the expected list that is row 0.
                PressItem(address, "grdMatches_MouseDown", matches, On(address, () => matches.GetCellBounds(Array.IndexOf(candidates, "1 CAPITOL AVE|SPRINGFIELD"), 0)));
                Press(address, "cmdOK");
                // Opened returns the last visible AddressVerificationUI. Until this dialog has
                // gone, the next call would find it again instead of the pool address dialog.
                Until(() => !address.Visible, "the address choice to close");
                AddressVerificationUI poolAddress = Opened<AddressVerificationUI>();
                // Closing without a choice leads to a pool verification warning. Yes keeps the
                // address as typed, and OK dismisses the success message.
                Press(poolAddress, "cmdClose");
                pool = Answer("Yes");
                saved = Answer("OK");
                // Close also answers the restart prompt, because the save above succeeded.
                Close(zones);
            });

            Assert.Equal(new[] { "4" }, shapes);
            Assert.Equal("Address|Tax exempt|42 LAKE SHORE DR|Address", lakeside);
            Assert.Equal(Common.GetErrorDescription(ClientUIError.CreateZoneErrorInvalidZoneName), nameError);
            Assert.Equal(new[] { "SPRINGFIELD|62701", "LELAND GROVE|62701" }, cities);
            Assert.Equal(new[] { "1 CAPITOL AVE|SPRINGFIELD", "2 GROVE LN|LELAND GROVE", "3 OAK ST|SPRINGFIELD" }, candidates);
            Assert.Equal(Common.GetErrorDescription(ClientUIError.CreateZoneErrorPoolAddressVerificationFailedMsg), pool);
            Assert.Equal(Common.GetErrorDescription(ClientUIError.CreateZoneSuccessfullySaved), saved);
            // Read back from the service, not from the window, so the assert checks what was
            // actually stored.
            ZoneDataset.DeliveryZoneLoadRow zone = LoadZones().Single(z => z.DELIVERY_ZONE_NAME == "Capitol Area");
            // The address, city, state and coordinates come from the chosen candidate, not from
            // the typed "1 Capitol". VERIFIED_IND is 1.
            Assert.Equal("Capitol Area (CA)|1|2|6.50|1 CAPITOL AVE|SPRINGFIELD|IL|62701|39.8003|-89.6549|1",
                string.Join("|", zone.ZONENAMECODE, zone.ZONE_TYP_ID, zone.TAX_CODE_ID, zone.DELIVERY_CHARGES, zone.ADDRESS, zone.CITY_NAME,
                    zone.STATE_NAME, zone.POSTAL_CODE, zone.LATITUDE, zone.LONGITUDE, zone.VERIFIED_IND));
            // The pool address is kept as typed, unverified.
            Assert.Equal("9 NOWHERE RD|0", zone.POOL_ADDRESS + "|" + zone.POOL_VERIFIED_IND);
        }

        [Fact]
        public void Zones_SaveWithTheDeliveryChargeEmptied_ShowsTheProgramsMessageAndSavesNothing()
        {
            string existingZone = null;
            string newZone = null;
            AsUser(() =>
            {
                ZoneCreationUI zones = OpenZones();
                ChooseZone(zones, "Downtown (DT)");
                Type(zones, "txtDeliveryCharge", "");
                // Click sends the mouse press and release through the button itself, unlike Press.
                // ChargeError then waits for the message instead of for a save to finish.
                Click(zones, "cmdSave");
                existingZone = ChargeError(zones);

                Press(zones, "cmdCreateZone");
                Answer("Yes");
                Type(zones, "txtZoneName", "Riverside");
                Type(zones, "txtDeliveryCharge", "");
                Click(zones, "cmdSave");
                newZone = ChargeError(zones);
                Close(zones);
            });

            string message = Common.GetErrorDescription(ClientUIError.CreateZoneErrorDeliveryChargeEmpty);
            Assert.Equal(message, existingZone);
            Assert.Equal(message, newZone);
            ZoneDataset.DeliveryZoneLoadRow[] loaded = LoadZones();
            // Downtown keeps its loaded 7.50 charge and no Riverside row exists, so neither
            // attempt reached the service.
            Assert.Equal(7.50m, loaded.Single(z => z.CODE == "DT").DELIVERY_CHARGES);
            Assert.DoesNotContain(loaded, z => z.DELIVERY_ZONE_NAME == "Riverside");
        }

        [Fact]
        public void PostalCodes_AChosenCandidateIsAddedAndSaved_AnUnknownCodeIsRefusedWithTheServiceFault()
        {
            string[] offered = null;
            string refused = null;
            string listed = null;
            AsUser(() =>
            {
                ZoneCreationUI zones = OpenZones();
                ChooseZone(zones, "Chatham (CH)");
                // A partial code opens the selector with the matching candidates, here 62701 and
                // 62703.
                Type(zones, "txtZipCode", "627");
                Press(zones, "cmdAdd");
                PostalCodeSelectorUI codes = Opened<PostalCodeSelectorUI>();
                ListView codeList = Field<ListView>(codes, "listViewPostalCode");
                offered = On(codes, () => codeList.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                PressItem(codes, "listViewPostalCode_MouseDown", codeList, On(codes, () => codeList.Items.Cast<ListViewItem>().First(i => i.Text == "62703").Bounds));
                Press(codes, "cmdOk");
                // The selector's closing is the sign that the chosen code has been passed back to
                // the zone list.
                Until(() => !codes.Visible, "the chosen code");

                Type(zones, "txtZipCode", "99999");
                Press(zones, "cmdAdd");
                // The service fault text comes back as the message box's text.
                refused = Answer("OK");
                // 62629 was already on Chatham, 62703 was added, and 99999 is not listed.
                listed = On(zones, () => string.Join(",", Field<ListBox>(zones, "lstZipCode").Items.Cast<string>()));
                Press(zones, "cmdSave");
                // OK dismisses the message shown after the save.
                Answer("OK");
                Close(zones);
            });

            Assert.Equal(new[] { "62701", "62703" }, offered);
            Assert.Equal("Postal code '99999' is not valid.", refused);
            Assert.Equal("62629,62703", listed);
            Assert.Equal("62629,62703", LoadZones().Single(z => z.CODE == "CH").ZONE_POSTAL_CODE_LIST);
        }

        [Fact]
        public void SaveZone_AddedChangedAndDeletedZones_LoadBackAsSaved()
        {
            // Works on the worker directly, with no windows. Load, from ProgramWindows, receives
            // the call to make with its reply argument and returns the ZoneDataset.
            ZoneDataset zones = Load<ZoneDataset>(reply => new ZoneCreationWorker().LoadZone(reply));
            ZoneDataset.DeliveryZoneLoadRow[] rows = zones.DeliveryZoneLoad.Cast<ZoneDataset.DeliveryZoneLoadRow>().ToArray();
            rows.Single(z => z.CODE == "LS").DELIVERY_CHARGES = 16.25m;
            // Delete only marks the Old Mill row as Deleted, so it stays in the table and travels
            // to SaveZone as a deletion.
            rows.Single(z => z.CODE == "OM").Delete();
            ZoneDataset.DeliveryZoneLoadRow added = zones.DeliveryZoneLoad.NewDeliveryZoneLoadRow();
            // An id of 0 marks a new zone. The check below expects the service to hand back a real
            // id.
            added.DELIVERY_ZONE_ID = 0;
            added.DELIVERY_ZONE_NAME = "Riverbend";
            added.CODE = "RB";
            added.ACTIVE_IND = 1;
            added.ZONE_TYP_ID = 3;
            added.DELIVERY_TYP_ID = 2;
            added.TAX_CODE_ID = 2;
            added.DELIVERY_CHARGES = 4.25m;
            added.ZONE_POSTAL_CODE_LIST = "62629,62701";
            zones.DeliveryZoneLoad.AddDeliveryZoneLoadRow(added);

            ZoneDataset returned = Load<ZoneDataset>(reply => new ZoneCreationWorker().SaveZone(zones, false, reply));

            // The new id is taken from the dataset SaveZone returned, then matched against a fresh
            // load.
            int newId = returned.DeliveryZoneLoad.Cast<ZoneDataset.DeliveryZoneLoadRow>().Single(z => z.CODE == "RB").DELIVERY_ZONE_ID;
            Assert.NotEqual(0, newId);
            ZoneDataset.DeliveryZoneLoadRow[] loaded = LoadZones();
            Assert.DoesNotContain(loaded, z => z.CODE == "OM");
            Assert.Equal(16.25m, loaded.Single(z => z.CODE == "LS").DELIVERY_CHARGES);
            ZoneDataset.DeliveryZoneLoadRow riverbend = loaded.Single(z => z.CODE == "RB");
            // ZONE_TYP_DESCRIPTION was never set on the new row. "Zip Code" is filled in when the
            // zone is loaded back, for type 3.
            Assert.Equal("Riverbend (RB)|3|Zip Code|62629,62701|4.25", string.Join("|", riverbend.ZONENAMECODE,
                riverbend.ZONE_TYP_ID, riverbend.ZONE_TYP_DESCRIPTION, riverbend.ZONE_POSTAL_CODE_LIST, riverbend.DELIVERY_CHARGES));
            Assert.Equal(newId, riverbend.DELIVERY_ZONE_ID);
        }

        [Fact]
        public void Reports_FromTheToolbar_ShowTheProgramsMessageForTheMissingTemplate()
        {
            string message = null;
            AsUser(() =>
            {
                ToolBar toolBar = Field<ToolBar>(_window, "tlbDelivery");
                // OnButtonClick is protected, so it is called through Invoke. BeginInvoke keeps
                // the user thread free while the click may open a modal window.
                Start(_window, () => Invoke(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(toolBar.Buttons[3])));
                ReportsUI reports = Opened<ReportsUI>();
                // Chooses the delivery zone report before pressing View.
                On(reports, () => Field<RadioButton>(reports, "optDeliveryZone").Checked = true);
                Press(reports, "cmdViewReport");
                message = Answer("OK");
                Press(reports, "cmdCancel");
                Until(() => !reports.Visible, "the reports to close");
            });

            // The message must be the program's text for a report that cannot be opened.
            Assert.Equal(Common.GetErrorDescription(ClientUIError.ReportsUIErrorOpenReport), message);
        }

        [Fact]
        public void HelpContentsAboutAndExit_FromTheMenus_OpenNothingShowTheAboutTextAndCloseTheProgram()
        {
            int windowsAfterHelp = 0;
            string about = null;
            AsUser(() =>
            {
                // Mono's Help.ShowHelp does nothing, and no .chm file exists here.
                Start(_window, () => Field<MenuItem>(_window, "mnuContents").PerformClick());
                // Counted on the main window's thread. A count of 1 means Help opened no window
                // besides the main one.
                windowsAfterHelp = On(_window, () => Application.OpenForms.Count);
                Start(_window, () => Field<MenuItem>(_window, "mnuAbout").PerformClick());
                MercuryAboutBox box = Opened<MercuryAboutBox>();
                about = On(box, () => string.Join("|", box.Controls.OfType<Label>().Select(l => l.Text)));
                // Presses the about box's accept button, as Enter would.
                Start(box, () => ((Button)box.AcceptButton).PerformClick());
                Until(() => !box.Visible, "the about box to close");
                // After Escape the main window is closed and disposed, so AsUser skips its reload
                // wait and Dispose skips the close.
                Start(_window, () => Field<MenuItem>(_window, "mnuEscape").PerformClick());
                Until(() => !_window.Visible, "the program to close");
            });

            Assert.Equal(1, windowsAfterHelp);
            Assert.Contains(Common.GetErrorDescription(ClientUIError.DeliverySnapshotAbout), about);
        }

        #region Steps of the user

        /// <summary>
        /// Zones on the toolbar, and waits for the zones, their types and tax codes.
        /// </summary>
        private ZoneCreationUI OpenZones()
        {
            // Buttons[5] is the Zones button, while the Reports test uses Buttons[3]. The wait
            // below needs three things: the details group enabled, both tax codes listed and
            // _zoneMIF set.
            ToolBar toolBar = Field<ToolBar>(_window, "tlbDelivery");
            Start(_window, () => Invoke(toolBar, "OnButtonClick", new ToolBarButtonClickEventArgs(toolBar.Buttons[5])));
            ZoneCreationUI zones = Opened<ZoneCreationUI>();
            Until(() => On(zones, () => Field<GroupBox>(zones, "grpZoneDetails").Enabled
                && Field<ComboBox>(zones, "cboDeliveryTaxCode").Items.Count == 2 && Field<object>(zones, "_zoneMIF") != null), "the zones");
            return zones;
        }

        private void ChooseZone(ZoneCreationUI zones, string zone)
        {
            Choose(zones, "cboZone", zone);
            // Save is treated as enabled only after the chosen zone's details have loaded.
            Until(() => On(zones, () => Field<Button>(zones, "cmdSave").Enabled), "the zone " + zone);
        }

        /// <summary>
        /// Escape, once the screen takes clicks again; the program then asks to restart the client
        /// if a zone was saved.
        /// </summary>
        private void Close(ZoneCreationUI zones)
        {
            // The saved flag is read before pressing Escape. A restart prompt appears only after a
            // save, and waiting for an absent box would time out after 60 seconds.
            Until(() => On(zones, () => Field<Button>(zones, "cmdClose").Enabled), "the zones to load");
            bool saved = On(zones, () => Field<bool>(zones, "_saveUpdateOperationSuccessfull"));
            Press(zones, "cmdClose");
            if (saved)
                Answer("OK");
            Until(() => !zones.Visible, "the zones to close");
        }

        /// <summary>
        /// The program's message at the charge, once the save has shown it.
        /// </summary>
        private string ChargeError(ZoneCreationUI zones)
        {
            // ErrorProvider.GetError returns an empty string while no error is set. The value is
            // polled until it is not empty, then read once more to return it.
            Func<string> error = () => On(zones, () => Field<ErrorProvider>(zones, "zoneError").GetError(Field<Control>(zones, "txtDeliveryCharge")));
            Until(() => error() != string.Empty, "the message at the charge");
            return error();
        }

        /// <summary>
        /// A click with the mouse, its press and release as the button gets them: the button takes
        /// the focus first, and is not clicked when the focus cannot leave the box it is in.
        /// </summary>
        private void Click(Form form, string button)
        {
            // The handle and WndProc are used on the form's thread. The press carries wParam 1
            // (MK_LBUTTON) and the release 0. The lParam 0x50005 holds y in its high word and x in
            // its low word.
            Button control = Field<Button>(form, button);
            Start(form, () =>
            {
                // WM_LBUTTONDOWN, then WM_LBUTTONUP, at (5, 5).
                foreach (int message in new[] { 0x0201, 0x0202 })
                    Invoke(control, "WndProc", Message.Create(control.Handle, message, (IntPtr)(message == 0x0201 ? 1 : 0), (IntPtr)0x50005));
            });
        }

        private void Type(Form form, string box, string text)
        {
            On(form, () =>
            {
                // Focusing first moves the focus the way a user would. The control left behind
                // then gets its focus-change events before the text changes.
                Control control = Field<Control>(form, box);
                control.Focus();
                control.Text = text;
            });
        }

        private void Choose(Form form, string list, string entry)
        {
            On(form, () =>
            {
                ComboBox combo = Field<ComboBox>(form, list);
                combo.Focus();
                // FindStringExact returns -1 for an entry that is not there. SelectedIndex -1
                // clears the selection rather than failing, so a misspelt entry shows up only in a
                // later assert or wait.
                combo.SelectedIndex = combo.FindStringExact(entry);
            });
        }

        /// <summary>
        /// Clicks a button: it takes the focus, then its click runs (it may open a modal window).
        /// </summary>
        private void Press(Form form, string button)
        {
            // BeginInvoke lets the user thread go on while the click opens a modal window. The
            // next step finds that window with Opened or Answer.
            Button control = Field<Button>(form, button);
            Start(form, () =>
            {
                control.Focus();
                control.PerformClick();
            });
        }

        /// <summary>
        /// A mouse press on an entry of a list, through the form's own handler.
        /// </summary>
        private void PressItem(Form form, string handler, Control list, Rectangle item)
        {
            // The press lands 3 pixels inside the item's left edge at its vertical middle. For
            // bounds (0, 20, 100, 16) that is (3, 28). The handler runs to its end before this
            // returns.
            On(form, () => Invoke(form, handler, list, new MouseEventArgs(MouseButtons.Left, 1, item.X + 3, item.Y + item.Height / 2, 0)));
        }

        #endregion

        #region Running the windows

        /// <summary>
        /// Runs the user's steps on a thread of their own while this thread, the main window's,
        /// handles its messages. Each window is worked on its own thread: the zone screen waits
        /// on this one while the city choice shows on another.
        /// </summary>
        private void AsUser(Action steps)
        {
            // The exception is kept for later so it can be rethrown on the xUnit thread.
            // CloseLeftWindows runs after success too, and returns at once when only the main
            // window is showing.
            Exception failure = null;
            Thread user = new Thread(() =>
            {
                try
                {
                    steps();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    CloseLeftWindows();
                }
            });
            // A background thread that hangs in a step cannot keep the test process alive.
            user.IsBackground = true;
            user.Start();
            while (user.IsAlive)
            {
                // Pumping here keeps the main window and the modal loops it starts working while
                // the user thread waits on them.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            if (!_window.IsDisposed)
                WaitFor(MainWindowReady, "the main window's reload");
        }

        /// <summary>
        /// Closes the windows a failed step left open, each on its own thread, so that the modal
        /// loops under this thread's handlers end.
        /// </summary>
        private void CloseLeftWindows()
        {
            // At most 20 rounds, 300 ms apart. Each round deals with the last visible form other
            // than the main window, and stops when none is left.
            for (int i = 0; i < 20; i++)
            {
                Form top = OpenForms().LastOrDefault(f => f != _window && f.Visible);
                if (top == null)
                    return;
                Start(top, () =>
                {
                    // Ampersands are stripped so a mnemonic marker does not hide the button text.
                    // A No button, as on the clear prompt, is pressed instead of closing the box.
                    Button no = top.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "No");
                    if (no != null)
                        no.PerformClick();
                    else
                        top.Close();
                });
                Thread.Sleep(300);
            }
        }

        private static void Start(Control control, Action action)
        {
            // Returns at once. This is used where the action may block in a modal loop.
            control.BeginInvoke(action);
        }

        private static T On<T>(Control control, Func<T> function)
        {
            // Blocks until the function has run on the control's thread, and returns its result
            // cast to T.
            return (T)control.Invoke(function);
        }

        private static void On(Control control, Action action)
        {
            control.Invoke(action);
        }

        /// <summary>
        /// The window of that kind once it shows, whichever thread shows it.
        /// </summary>
        private static T Opened<T>() where T : Form
        {
            // OpenForms lists forms from every thread. The last visible form of type T is taken,
            // so a form opened earlier and still showing can be returned.
            T form = null;
            Until(() => (form = OpenForms().OfType<T>().LastOrDefault(f => f.Visible)) != null, typeof(T).Name);
            return form;
        }

        /// <summary>
        /// Waits for the next message box, presses its button and returns its message.
        /// </summary>
        private static string Answer(string button)
        {
            Form box = null;
            // Message boxes are found by the type name of their form, and their text by its
            // private field.
            Until(() => (box = OpenForms().LastOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm")) != null, "a message");
            string message = On(box, () => Field<string>(box, "msgbox_text"));
            // Single fails if no button has that text, for example "Yes" on a box offering only
            // OK.
            Start(box, () => box.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == button).PerformClick());
            Until(() => !box.Visible, "the message to close");
            return message;
        }

        private static Form[] OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                // Another thread opened or closed a window meanwhile.
                return new Form[0];
            }
        }

        /// <summary>
        /// Waits, from the user's thread, until the condition holds.
        /// </summary>
        private static void Until(Func<bool> condition, string what)
        {
            // Each call has its own 60-second deadline and checks every 50 ms. When the condition
            // already holds, it returns without sleeping.
            DateTime end = DateTime.Now + Timeout;
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Timed out waiting for " + what + ".");
                Thread.Sleep(50);
            }
        }

        private bool MainWindowReady()
        {
            // Read directly, so it must be called on the main window's thread.
            return Field<Button>(_window, "cmdRefresh").Enabled;
        }

        #endregion

        #region Reading the service and the windows

        private static ZoneDataset.DeliveryZoneLoadRow[] LoadZones()
        {
            // A new worker on each call reads straight from the service.
            ZoneDataset data = Load<ZoneDataset>(reply => new ZoneCreationWorker().LoadZone(reply));
            return data.DeliveryZoneLoad.Cast<ZoneDataset.DeliveryZoneLoadRow>().ToArray();
        }

        private static string Text(Form form, string control)
        {
            // Reads the control without marshalling, so callers wrap it in On, as the Lakeside
            // read does.
            return Field<Control>(form, control).Text;
        }

        /// <summary>
        /// The names of the map's shapes (the MapPoint stand-in keeps what is drawn).
        /// </summary>
        private static string[] Names(object shapes)
        {
            // Each shape's Name is read by reflection and cast to string.
            return ((IEnumerable)shapes).Cast<object>().Select(s => (string)Property(s, "Name")).ToArray();
        }

        private static object Property(object target, string name)
        {
            // GetProperty returns null for a name the type lacks, so a missing property fails here
            // with a NullReferenceException.
            return target.GetType().GetProperty(name).GetValue(target, null);
        }

        #endregion
    }
}
