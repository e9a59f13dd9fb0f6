/*
 * Builds the main window, fills its live process list from Process.GetProcesses and its defaults
 * list from m_ConfigFile, and routes each button and check box to a handler. Affinity masks move
 * as integers between the Picker dialog, running processes, saved Default entries and shortcut
 * arguments. AffinityToString turns each mask into a comma-separated core list for display.
 * Handlers never edit the defaults list directly: they change m_ConfigFile, and its Changed event
 * rebuilds the list through ConfigFileChanged. Rows in both lists keep their source Process or
 * Default in Tag, and the handlers read that object back.
 */
namespace ProcessorAffinityManager
{
    using System;
    using System.Diagnostics;
    using System.Text;
    using System.Windows.Forms;
    using IWshRuntimeLibrary;

    /// <summary>
    /// Main window. Its tabs list running processes, edit saved per-program defaults, build
    /// affinity shortcuts, and switch the shell extension and service on or off.
    /// </summary>
    public class Manager
        : Form
    {
        // Invocation delegates
        private delegate void UpdateDefaultListView();

        // Constant strings
        private const string InaccessibleProcess = "---";

        // Private member variables
        private ConfigurationFile m_ConfigFile = new ConfigurationFile();

        // Windows Form Components
        private TabControl MainTabView;
        private TabPage CurrentProcessesTabPage;
        private TabPage ProcessDefaultsTabPage;
        private TabPage SettingsTabPage;
        private GroupBox ShellExtensionGroupBox;
        private Label ShellExtensionDescriptionLabel;
        private CheckBox ShellExtensionCheckBox;
        private TabPage AboutTabPage;
        private GroupBox WindowsServiceGroupBox;
        private Label WindowsServiceDescriptionLabel;
        private CheckBox WindowsServiceCheckBox;
        private Button CurrentProcessSetAffinityButton;
        private ListView CurrentProcessesListView;
        private Button ProcessDefaultsRemoveButton;
        private Button ProcessDefaultsAddButton;
        private ListView ProcessDefaultsListView;
        private Button CurrentProcessesRefreshButton;
        private TabPage ToolsTabPage;
        private GroupBox DragNDropGroupBox;
        private GroupBox ShortcutGroupBox;
        private Label ShortcutDescriptionLabel;
        private Label DragNDropDescriptionLabel;
        private Button ShortcutSaveButton;
        private Button DragNDropSaveButton;
        private Label AboutLabel;
        private Button ProcessDefaultsEditButton;
        private ColumnHeader ProcessDefaultsListViewProcessNameColumn;
        private ColumnHeader ProcessDefaultsListViewProcessorsColumn;
        private ColumnHeader CurrentProcessesListViewProcessColumn;
        private ColumnHeader CurrentProcessesListViewAffinityColumn;
        /// <summary>
        /// Each dialog instance is kept for the life of the form, so its FileName still holds the
        /// last choice the next time it opens.
        /// </summary>
        private OpenFileDialog ProcessDefaultsOpenDialog;
        private OpenFileDialog ShortcutTargetOpenDialog;
        private SaveFileDialog ShortcutSaveDialog;
        private SaveFileDialog DragNDropSaveDialog;

        /// <summary>
        /// InitializeComponent must run first because every control field is null until it does.
        /// The check boxes are set last, after both lists are filled, since setting them fires
        /// their handlers.
        /// </summary>
        public Manager()
        {
            InitializeComponent();

            // Populate current process list
            CurrentProcessSetAffinityButton.Enabled = false;
            RefreshCurrentProcessList();

            // Populate configure defaults list
            ProcessDefaultsEditButton.Enabled = false;
            ProcessDefaultsRemoveButton.Enabled = false;
            m_ConfigFile.Changed += new ConfigurationFile.ConfigurationChangedEvent(ConfigFileChanged);
            // Fills the list once at start. Later edits reach the list through the Changed event
            // subscribed just above.
            ConfigFileChanged();

            // Set shell extension status
            if (ShellExtension.Exists)
            {
                // The CheckedChanged handler is already attached, so this also runs
                // ShellExtensionChecked, which calls ShellExtension.Install.
                ShellExtensionCheckBox.Checked = true;
            }

            // Set Windows Service status
            if (Service.Running)
            {
                // This also raises CheckedChanged, so WindowsServiceChecked runs and calls
                // Service.Enable.
                WindowsServiceCheckBox.Checked = true;
            }
        }

        /// <summary>
        /// Rebuilds the whole defaults list from m_ConfigFile.Defaults. It serves both as the
        /// Changed handler and as the first fill, and the InvokeRequired check lets it be called
        /// from any thread.
        /// </summary>
        private void ConfigFileChanged()
        {
            // When called off the UI thread, re-run on the UI thread before touching the list.
            if (ProcessDefaultsListView.InvokeRequired)
            {
                // Invoke is synchronous, so the rebuild has finished on the UI thread before this
                // call returns. The return keeps the calling thread from touching the list itself.
                this.Invoke(new UpdateDefaultListView(ConfigFileChanged));
                return;
            }

            // Clearing first means the rows match the current Defaults exactly, with none left
            // over from an earlier fill.
            ProcessDefaultsListView.Items.Clear();
            foreach (Default d in m_ConfigFile.Defaults)
            {
                // The saved mask goes through the same formatter as live processes, so a zero mask
                // also shows as InaccessibleProcess.
                ListViewItem l = new ListViewItem(new string[] { d.ExecutablePath, AffinityToString((IntPtr)d.ProcessorAffinity) });
                // EditDefaultClick and RemoveDefaultClick cast this Tag back to Default, so it
                // must stay the Default object.
                l.Tag = d;
                ProcessDefaultsListView.Items.Add(l);
            }
        }

        // Event handlers /////////////////////////////////////////////////////
        private void SetCurrentProcessAffinityClick(object sender, EventArgs e)
        {
            // The button is enabled only for a single readable row (see SelectCurrentProcess), so
            // exactly one item is selected here.
            Process p = (Process)CurrentProcessesListView.SelectedItems[0].Tag;
            Picker d;
            try
            {
                // The Picker opens on the mask the process has right now, not on the text in the
                // row, which may be stale.
                d = new Picker((int)p.ProcessorAffinity);
            }
            catch (InvalidOperationException)
            {
                // The process has ended since the list was built, so its row goes.
                RefreshCurrentProcessList();
                return;
            }
            // Only OK applies a new mask. Cancelling still falls through to the refresh below.
            if (d.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Setting the property changes the running process's mask directly. Any
                    // exception from it is reported as a privilege problem.
                    p.ProcessorAffinity = (IntPtr)d.ProcessorAffinity;
                }
                catch
                {
                    MessageBox.Show("Access denied!  You do not have the proper privilages to change the affinity of this task.");
                }
            }

            // Rebuilds the list so the row shows the mask the process now has, whether or not the
            // change succeeded.
            RefreshCurrentProcessList();
        }

        private void RefreshCurrentProcessListClick(object sender, EventArgs e)
        {
            RefreshCurrentProcessList();
        }

        /// <summary>
        /// Each call discards every row, including the current selection, and lists a fresh
        /// snapshot of processes.
        /// </summary>
        private void RefreshCurrentProcessList()
        {
            CurrentProcessesListView.Items.Clear();
            ListViewItem l;

            // A process can exit at any point after this snapshot is taken. The two try blocks
            // below handle that for the name and the mask separately.
            foreach (Process p in Process.GetProcesses())
            {
                // Mono reads the name only now, and a process that has ended since the listing
                // has none.
                string name;
                try
                {
                    name = p.ProcessName;
                }
                catch (InvalidOperationException)
                {
                    continue;
                }

                // Stays zero when the mask cannot be read, which AffinityToString shows as
                // InaccessibleProcess.
                IntPtr affinity = IntPtr.Zero;
                try
                {
                    affinity = p.ProcessorAffinity;
                }
                catch
                {
                }

                l = new ListViewItem(new string[] { name, AffinityToString(affinity) });
                // The Process object itself is kept, so Set Affinity acts on this exact process
                // and not on another one with the same name.
                l.Tag = p;
                CurrentProcessesListView.Items.Add(l);
            }
        }

        /// <summary>
        /// Only as many bits as Environment.ProcessorCount are tested, so higher bits never appear.
        /// For example, on 4 cores mask 0x1F (binary 11111) gives "1,2,3,4".
        /// </summary>
        private string AffinityToString(IntPtr affinity)
        {
            // Zero is the unreadable marker, not "no cores".
            if (affinity == IntPtr.Zero)
            {
                return InaccessibleProcess;
            }

            string csv = "";
            // Bit i-1 is core i. For example, mask 5 (binary 101) gives "1,3,", and the trailing
            // comma is removed below.
            for (int i = 1; i <= Environment.ProcessorCount; ++i)
            {
                // Shifting 1L rather than 1 keeps the test in 64 bits, so cores above 32 are
                // checked correctly.
                if ((((long)affinity) & (1L << (i - 1))) != 0)
                {
                    csv += i.ToString() + ",";
                }
            }

            // TrimEnd removes the single trailing comma. A nonzero mask with no bits inside the
            // core count yields an empty string.
            return csv.TrimEnd(',');
        }

        private void SelectCurrentProcess(object sender, EventArgs e)
        {
            // Disabling first and re-enabling only when the check passes keeps the button off for
            // zero selections and for unreadable rows.
            CurrentProcessSetAffinityButton.Enabled = false;
            // A row showing InaccessibleProcess has no readable mask, so it cannot be edited.
            if (CurrentProcessesListView.SelectedIndices.Count == 1 &&
                CurrentProcessesListView.SelectedItems[0].SubItems[1].Text != InaccessibleProcess)
            {
                CurrentProcessSetAffinityButton.Enabled = true;
            }
        }

        // Configuration event handlers /////////////////////////////////////
        private void AddDefaultClick(object sender, EventArgs e)
        {
            Picker d = new Picker();
            // The file is chosen first. The picker is shown only if that dialog returns OK, and
            // nothing is saved unless both return OK.
            if (ProcessDefaultsOpenDialog.ShowDialog() == DialogResult.OK &&
                d.ShowDialog() == DialogResult.OK)
            {
                // AddDefault is the only step here that stores anything. The visible list is
                // rebuilt through Changed, not by this handler.
                m_ConfigFile.AddDefault(new Default(ProcessDefaultsOpenDialog.FileName, d.ProcessorAffinity));
            }

            // The list is rebuilt through Changed. Clearing the selection turns Edit and Remove
            // back off through SelectProcessDefault.
            ProcessDefaultsListView.SelectedItems.Clear();
        }

        private void EditDefaultClick(object sender, EventArgs e)
        {
            // Edit is enabled only when exactly one row is selected, so index 0 is the chosen
            // Default.
            Default d = (Default)ProcessDefaultsListView.SelectedItems[0].Tag;
            // The picker opens on the saved mask, so the user changes it rather than starting from
            // nothing.
            Picker p = new Picker(d.ProcessorAffinity);
            if (p.ShowDialog() == DialogResult.OK)
            {
                // Changes the Default held in the row's Tag, then hands that same object to
                // AddDefault.
                d.ProcessorAffinity = p.ProcessorAffinity;
                m_ConfigFile.AddDefault(d);
            }

            ProcessDefaultsListView.SelectedItems.Clear();
        }

        private void RemoveDefaultClick(object sender, EventArgs e)
        {
            // Remove is likewise enabled only for a single row. The Default object from Tag is
            // passed to RemoveDefault, and the row itself is left for the list rebuild.
            Default d = (Default)ProcessDefaultsListView.SelectedItems[0].Tag;
            m_ConfigFile.RemoveDefault(d);

            ProcessDefaultsListView.SelectedItems.Clear();
        }

        private void SelectProcessDefault(object sender, EventArgs e)
        {
            // MultiSelect is off for this list, so the count is 0 or 1. A count of 1 enables both
            // buttons.
            if (ProcessDefaultsListView.SelectedIndices.Count == 1)
            {
                ProcessDefaultsEditButton.Enabled = true;
                ProcessDefaultsRemoveButton.Enabled = true;
            }
            else
            {
                ProcessDefaultsEditButton.Enabled = false;
                ProcessDefaultsRemoveButton.Enabled = false;
            }
        }

        // Settings /////////////////////////////////////////////////////
        private void ShellExtensionChecked(object sender, EventArgs e)
        {
            // Runs on user clicks and also from the constructor when the extension already exists.
            if (ShellExtensionCheckBox.Checked)
            {
                ShellExtension.Install();
            }
            else
            {
                ShellExtension.Remove();
            }
        }

        // Tools ////////////////////////////////////////////////////////
        private void ShortcutSaveClick(object sender, EventArgs e)
        {
            // The Picker is created before any dialog opens, and its mask is read only after all
            // three dialogs return OK.
            Picker p = new Picker();
            // The dialogs run in order: cores, target, then save location. Cancelling any of them
            // skips the rest.
            if (p.ShowDialog() == DialogResult.OK &&
                ShortcutTargetOpenDialog.ShowDialog() == DialogResult.OK &&
                ShortcutSaveDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    WshShell shell = new WshShellClass();
                    // ".lnk" is always appended to the chosen name.
                    IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(ShortcutSaveDialog.FileName + ".lnk");
                    // The shortcut points at the program's own launcher in the install directory,
                    // not at the chosen target. The target is carried in Arguments instead.
                    shortcut.TargetPath = ConfigurationFile.InstallDirectory + Shortcut.ExecutableName;
                    // Argument layout is the decimal mask, a space, then the quoted target path.
                    // For example, cores 1 and 2 give 3 "C:\dir\app.exe".
                    shortcut.Arguments = p.ProcessorAffinity.ToString() + " \"" + ShortcutTargetOpenDialog.FileName + "\"";
                    // Save writes the .lnk file. Any failure from creating the shell object
                    // through saving lands in the catch below.
                    shortcut.Save();
                }
                catch
                {
                    MessageBox.Show("Could not create the shortcut!");
                }
            }
        }

        private void DragNDropSaveClick(object sender, EventArgs e)
        {
            // Same flow as ShortcutSaveClick, but without the target dialog, because the target
            // comes from files dropped onto the shortcut.
            Picker p = new Picker();
            if (p.ShowDialog() == DialogResult.OK && 
                DragNDropSaveDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    WshShell shell = new WshShellClass();
                    // ".lnk" is appended here as well, as in ShortcutSaveClick.
                    IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(DragNDropSaveDialog.FileName + ".lnk");
                    shortcut.TargetPath = ConfigurationFile.InstallDirectory + Shortcut.ExecutableName;
                    // Only the mask is stored. Files dropped onto the shortcut are appended by the
                    // shell as further arguments.
                    shortcut.Arguments = p.ProcessorAffinity.ToString();
                    shortcut.Save();
                }
                catch
                {
                    MessageBox.Show("Could not create the shortcut!");
                }
            }
        }

        /// <summary>
        /// Runs on user clicks and from the constructor. Catching failures lets the box go back to
        /// its previous state instead of showing one the service change did not reach.
        /// </summary>
        private void WindowsServiceChecked(object sender, EventArgs e)
        {
            try
            {
                if (WindowsServiceCheckBox.Checked)
                {
                    Service.Enable();
                }
                else
                {
                    Service.Disable();
                }
            }
            catch
            {
                MessageBox.Show("There was an error changing the service status!");
                // The box is reverted with the handler detached, so the opposite Enable or Disable
                // call does not run.
                WindowsServiceCheckBox.CheckedChanged -= new System.EventHandler(this.WindowsServiceChecked);
                // Negating Checked restores the value the box had before this change.
                WindowsServiceCheckBox.Checked = !WindowsServiceCheckBox.Checked;
                // Reattaching the handler afterwards keeps later clicks working.
                WindowsServiceCheckBox.CheckedChanged += new System.EventHandler(this.WindowsServiceChecked);
            }
        }

        // Generated Win-Form Code ///////////////////////////////////////////
        private System.ComponentModel.IContainer components = null;
    
        /// <summary>
        /// components is not assigned in InitializeComponent, so here the work falls to
        /// base.Dispose, which also disposes the child controls of the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets its layout and text, and attaches each Click,
        /// SelectedIndexChanged and CheckedChanged handler, so all handlers are live before the
        /// constructor sets any check box. Layout is suspended while controls are added and resumed
        /// at the end, so positions are computed once. The two Settings description texts are read
        /// from the form's resource file through resources.GetString.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Manager));
            this.MainTabView = new System.Windows.Forms.TabControl();
            this.CurrentProcessesTabPage = new System.Windows.Forms.TabPage();
            this.CurrentProcessesRefreshButton = new System.Windows.Forms.Button();
            this.CurrentProcessSetAffinityButton = new System.Windows.Forms.Button();
            this.CurrentProcessesListView = new System.Windows.Forms.ListView();
            this.CurrentProcessesListViewProcessColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.CurrentProcessesListViewAffinityColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ProcessDefaultsTabPage = new System.Windows.Forms.TabPage();
            this.ProcessDefaultsEditButton = new System.Windows.Forms.Button();
            this.ProcessDefaultsRemoveButton = new System.Windows.Forms.Button();
            this.ProcessDefaultsAddButton = new System.Windows.Forms.Button();
            this.ProcessDefaultsListView = new System.Windows.Forms.ListView();
            this.ProcessDefaultsListViewProcessNameColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ProcessDefaultsListViewProcessorsColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ToolsTabPage = new System.Windows.Forms.TabPage();
            this.DragNDropGroupBox = new System.Windows.Forms.GroupBox();
            this.DragNDropSaveButton = new System.Windows.Forms.Button();
            this.DragNDropDescriptionLabel = new System.Windows.Forms.Label();
            this.ShortcutGroupBox = new System.Windows.Forms.GroupBox();
            this.ShortcutSaveButton = new System.Windows.Forms.Button();
            this.ShortcutDescriptionLabel = new System.Windows.Forms.Label();
            this.SettingsTabPage = new System.Windows.Forms.TabPage();
            this.WindowsServiceGroupBox = new System.Windows.Forms.GroupBox();
            this.WindowsServiceDescriptionLabel = new System.Windows.Forms.Label();
            this.WindowsServiceCheckBox = new System.Windows.Forms.CheckBox();
            this.ShellExtensionGroupBox = new System.Windows.Forms.GroupBox();
            this.ShellExtensionDescriptionLabel = new System.Windows.Forms.Label();
            this.ShellExtensionCheckBox = new System.Windows.Forms.CheckBox();
            this.AboutTabPage = new System.Windows.Forms.TabPage();
            this.AboutLabel = new System.Windows.Forms.Label();
            this.ProcessDefaultsOpenDialog = new System.Windows.Forms.OpenFileDialog();
            this.ShortcutTargetOpenDialog = new System.Windows.Forms.OpenFileDialog();
            this.ShortcutSaveDialog = new System.Windows.Forms.SaveFileDialog();
            this.DragNDropSaveDialog = new System.Windows.Forms.SaveFileDialog();
            this.MainTabView.SuspendLayout();
            this.CurrentProcessesTabPage.SuspendLayout();
            this.ProcessDefaultsTabPage.SuspendLayout();
            this.ToolsTabPage.SuspendLayout();
            this.DragNDropGroupBox.SuspendLayout();
            this.ShortcutGroupBox.SuspendLayout();
            this.SettingsTabPage.SuspendLayout();
            this.WindowsServiceGroupBox.SuspendLayout();
            this.ShellExtensionGroupBox.SuspendLayout();
            this.AboutTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainTabView
            // 
            this.MainTabView.Controls.Add(this.CurrentProcessesTabPage);
            this.MainTabView.Controls.Add(this.ProcessDefaultsTabPage);
            this.MainTabView.Controls.Add(this.ToolsTabPage);
            this.MainTabView.Controls.Add(this.SettingsTabPage);
            this.MainTabView.Controls.Add(this.AboutTabPage);
            this.MainTabView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainTabView.Location = new System.Drawing.Point(0, 0);
            this.MainTabView.Name = "MainTabView";
            this.MainTabView.SelectedIndex = 0;
            this.MainTabView.Size = new System.Drawing.Size(446, 358);
            this.MainTabView.TabIndex = 0;
            // 
            // CurrentProcessesTabPage
            // 
            this.CurrentProcessesTabPage.Controls.Add(this.CurrentProcessesRefreshButton);
            this.CurrentProcessesTabPage.Controls.Add(this.CurrentProcessSetAffinityButton);
            this.CurrentProcessesTabPage.Controls.Add(this.CurrentProcessesListView);
            this.CurrentProcessesTabPage.Location = new System.Drawing.Point(4, 22);
            this.CurrentProcessesTabPage.Name = "CurrentProcessesTabPage";
            this.CurrentProcessesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.CurrentProcessesTabPage.Size = new System.Drawing.Size(438, 332);
            this.CurrentProcessesTabPage.TabIndex = 0;
            this.CurrentProcessesTabPage.Text = "Current Processes";
            this.CurrentProcessesTabPage.UseVisualStyleBackColor = true;
            // 
            // CurrentProcessesRefreshButton
            // 
            this.CurrentProcessesRefreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CurrentProcessesRefreshButton.Location = new System.Drawing.Point(355, 35);
            this.CurrentProcessesRefreshButton.Name = "CurrentProcessesRefreshButton";
            this.CurrentProcessesRefreshButton.Size = new System.Drawing.Size(75, 23);
            this.CurrentProcessesRefreshButton.TabIndex = 2;
            this.CurrentProcessesRefreshButton.Text = "Refresh";
            this.CurrentProcessesRefreshButton.UseVisualStyleBackColor = true;
            this.CurrentProcessesRefreshButton.Click += new System.EventHandler(this.RefreshCurrentProcessListClick);
            // 
            // CurrentProcessSetAffinityButton
            // 
            this.CurrentProcessSetAffinityButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CurrentProcessSetAffinityButton.Location = new System.Drawing.Point(355, 6);
            this.CurrentProcessSetAffinityButton.Name = "CurrentProcessSetAffinityButton";
            this.CurrentProcessSetAffinityButton.Size = new System.Drawing.Size(75, 23);
            this.CurrentProcessSetAffinityButton.TabIndex = 1;
            this.CurrentProcessSetAffinityButton.Text = "Set Affinity";
            this.CurrentProcessSetAffinityButton.UseVisualStyleBackColor = true;
            this.CurrentProcessSetAffinityButton.Click += new System.EventHandler(this.SetCurrentProcessAffinityClick);
            // 
            // CurrentProcessesListView
            // 
            this.CurrentProcessesListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CurrentProcessesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CurrentProcessesListViewProcessColumn,
            this.CurrentProcessesListViewAffinityColumn});
            this.CurrentProcessesListView.FullRowSelect = true;
            this.CurrentProcessesListView.Location = new System.Drawing.Point(8, 6);
            this.CurrentProcessesListView.MultiSelect = false;
            this.CurrentProcessesListView.Name = "CurrentProcessesListView";
            this.CurrentProcessesListView.Size = new System.Drawing.Size(341, 318);
            this.CurrentProcessesListView.TabIndex = 0;
            this.CurrentProcessesListView.UseCompatibleStateImageBehavior = false;
            this.CurrentProcessesListView.View = System.Windows.Forms.View.Details;
            this.CurrentProcessesListView.SelectedIndexChanged += new System.EventHandler(this.SelectCurrentProcess);
            // 
            // CurrentProcessesListViewProcessColumn
            // 
            this.CurrentProcessesListViewProcessColumn.Text = "Process Name";
            this.CurrentProcessesListViewProcessColumn.Width = 150;
            // 
            // CurrentProcessesListViewAffinityColumn
            // 
            this.CurrentProcessesListViewAffinityColumn.Text = "Affinity";
            this.CurrentProcessesListViewAffinityColumn.Width = 100;
            // 
            // ProcessDefaultsTabPage
            // 
            this.ProcessDefaultsTabPage.Controls.Add(this.ProcessDefaultsEditButton);
            this.ProcessDefaultsTabPage.Controls.Add(this.ProcessDefaultsRemoveButton);
            this.ProcessDefaultsTabPage.Controls.Add(this.ProcessDefaultsAddButton);
            this.ProcessDefaultsTabPage.Controls.Add(this.ProcessDefaultsListView);
            this.ProcessDefaultsTabPage.Location = new System.Drawing.Point(4, 22);
            this.ProcessDefaultsTabPage.Name = "ProcessDefaultsTabPage";
            this.ProcessDefaultsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.ProcessDefaultsTabPage.Size = new System.Drawing.Size(438, 332);
            this.ProcessDefaultsTabPage.TabIndex = 1;
            this.ProcessDefaultsTabPage.Text = "Process Defaults";
            this.ProcessDefaultsTabPage.UseVisualStyleBackColor = true;
            // 
            // ProcessDefaultsEditButton
            // 
            this.ProcessDefaultsEditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ProcessDefaultsEditButton.Location = new System.Drawing.Point(355, 35);
            this.ProcessDefaultsEditButton.Name = "ProcessDefaultsEditButton";
            this.ProcessDefaultsEditButton.Size = new System.Drawing.Size(75, 23);
            this.ProcessDefaultsEditButton.TabIndex = 3;
            this.ProcessDefaultsEditButton.Text = "Edit";
            this.ProcessDefaultsEditButton.UseVisualStyleBackColor = true;
            this.ProcessDefaultsEditButton.Click += new System.EventHandler(this.EditDefaultClick);
            // 
            // ProcessDefaultsRemoveButton
            // 
            this.ProcessDefaultsRemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ProcessDefaultsRemoveButton.Location = new System.Drawing.Point(355, 64);
            this.ProcessDefaultsRemoveButton.Name = "ProcessDefaultsRemoveButton";
            this.ProcessDefaultsRemoveButton.Size = new System.Drawing.Size(75, 23);
            this.ProcessDefaultsRemoveButton.TabIndex = 2;
            this.ProcessDefaultsRemoveButton.Text = "Remove";
            this.ProcessDefaultsRemoveButton.UseVisualStyleBackColor = true;
            this.ProcessDefaultsRemoveButton.Click += new System.EventHandler(this.RemoveDefaultClick);
            // 
            // ProcessDefaultsAddButton
            // 
            this.ProcessDefaultsAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ProcessDefaultsAddButton.Location = new System.Drawing.Point(355, 6);
            this.ProcessDefaultsAddButton.Name = "ProcessDefaultsAddButton";
            this.ProcessDefaultsAddButton.Size = new System.Drawing.Size(75, 23);
            this.ProcessDefaultsAddButton.TabIndex = 1;
            this.ProcessDefaultsAddButton.Text = "Add";
            this.ProcessDefaultsAddButton.UseVisualStyleBackColor = true;
            this.ProcessDefaultsAddButton.Click += new System.EventHandler(this.AddDefaultClick);
            // 
            // ProcessDefaultsListView
            // 
            this.ProcessDefaultsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProcessDefaultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ProcessDefaultsListViewProcessNameColumn,
            this.ProcessDefaultsListViewProcessorsColumn});
            this.ProcessDefaultsListView.FullRowSelect = true;
            this.ProcessDefaultsListView.Location = new System.Drawing.Point(8, 6);
            this.ProcessDefaultsListView.MultiSelect = false;
            this.ProcessDefaultsListView.Name = "ProcessDefaultsListView";
            this.ProcessDefaultsListView.Size = new System.Drawing.Size(341, 321);
            this.ProcessDefaultsListView.TabIndex = 0;
            this.ProcessDefaultsListView.UseCompatibleStateImageBehavior = false;
            this.ProcessDefaultsListView.View = System.Windows.Forms.View.Details;
            this.ProcessDefaultsListView.SelectedIndexChanged += new System.EventHandler(this.SelectProcessDefault);
            // 
            // ProcessDefaultsListViewProcessNameColumn
            // 
            this.ProcessDefaultsListViewProcessNameColumn.Text = "Process Name";
            this.ProcessDefaultsListViewProcessNameColumn.Width = 150;
            // 
            // ProcessDefaultsListViewProcessorsColumn
            // 
            this.ProcessDefaultsListViewProcessorsColumn.Text = "Affinity";
            this.ProcessDefaultsListViewProcessorsColumn.Width = 100;
            // 
            // ToolsTabPage
            // 
            this.ToolsTabPage.Controls.Add(this.DragNDropGroupBox);
            this.ToolsTabPage.Controls.Add(this.ShortcutGroupBox);
            this.ToolsTabPage.Location = new System.Drawing.Point(4, 22);
            this.ToolsTabPage.Name = "ToolsTabPage";
            this.ToolsTabPage.Size = new System.Drawing.Size(438, 332);
            this.ToolsTabPage.TabIndex = 4;
            this.ToolsTabPage.Text = "Tools";
            this.ToolsTabPage.UseVisualStyleBackColor = true;
            // 
            // DragNDropGroupBox
            // 
            this.DragNDropGroupBox.Controls.Add(this.DragNDropSaveButton);
            this.DragNDropGroupBox.Controls.Add(this.DragNDropDescriptionLabel);
            this.DragNDropGroupBox.Location = new System.Drawing.Point(8, 78);
            this.DragNDropGroupBox.Name = "DragNDropGroupBox";
            this.DragNDropGroupBox.Size = new System.Drawing.Size(422, 90);
            this.DragNDropGroupBox.TabIndex = 1;
            this.DragNDropGroupBox.TabStop = false;
            this.DragNDropGroupBox.Text = "Drag \'N\' Drop";
            // 
            // DragNDropSaveButton
            // 
            this.DragNDropSaveButton.Location = new System.Drawing.Point(9, 51);
            this.DragNDropSaveButton.Name = "DragNDropSaveButton";
            this.DragNDropSaveButton.Size = new System.Drawing.Size(129, 23);
            this.DragNDropSaveButton.TabIndex = 8;
            this.DragNDropSaveButton.Text = "Save Drag \'N\' Drop...";
            this.DragNDropSaveButton.UseVisualStyleBackColor = true;
            this.DragNDropSaveButton.Click += new System.EventHandler(this.DragNDropSaveClick);
            // 
            // DragNDropDescriptionLabel
            // 
            this.DragNDropDescriptionLabel.Location = new System.Drawing.Point(6, 16);
            this.DragNDropDescriptionLabel.Name = "DragNDropDescriptionLabel";
            this.DragNDropDescriptionLabel.Size = new System.Drawing.Size(406, 32);
            this.DragNDropDescriptionLabel.TabIndex = 0;
            this.DragNDropDescriptionLabel.Text = "Create a shortcut onto which you can drag files in order to start them with a spec" +
                "ific processor affinity...";
            // 
            // ShortcutGroupBox
            // 
            this.ShortcutGroupBox.Controls.Add(this.ShortcutSaveButton);
            this.ShortcutGroupBox.Controls.Add(this.ShortcutDescriptionLabel);
            this.ShortcutGroupBox.Location = new System.Drawing.Point(8, 3);
            this.ShortcutGroupBox.Name = "ShortcutGroupBox";
            this.ShortcutGroupBox.Size = new System.Drawing.Size(422, 69);
            this.ShortcutGroupBox.TabIndex = 0;
            this.ShortcutGroupBox.TabStop = false;
            this.ShortcutGroupBox.Text = "Shortcut";
            // 
            // ShortcutSaveButton
            // 
            this.ShortcutSaveButton.Location = new System.Drawing.Point(9, 35);
            this.ShortcutSaveButton.Name = "ShortcutSaveButton";
            this.ShortcutSaveButton.Size = new System.Drawing.Size(111, 23);
            this.ShortcutSaveButton.TabIndex = 6;
            this.ShortcutSaveButton.Text = "Save Shortcut...";
            this.ShortcutSaveButton.UseVisualStyleBackColor = true;
            this.ShortcutSaveButton.Click += new System.EventHandler(this.ShortcutSaveClick);
            // 
            // ShortcutDescriptionLabel
            // 
            this.ShortcutDescriptionLabel.Location = new System.Drawing.Point(6, 16);
            this.ShortcutDescriptionLabel.Name = "ShortcutDescriptionLabel";
            this.ShortcutDescriptionLabel.Size = new System.Drawing.Size(406, 16);
            this.ShortcutDescriptionLabel.TabIndex = 0;
            this.ShortcutDescriptionLabel.Text = "Create a shortcut that allows you to start a process with a given processor affin" +
                "ity...";
            // 
            // SettingsTabPage
            // 
            this.SettingsTabPage.Controls.Add(this.WindowsServiceGroupBox);
            this.SettingsTabPage.Controls.Add(this.ShellExtensionGroupBox);
            this.SettingsTabPage.Location = new System.Drawing.Point(4, 22);
            this.SettingsTabPage.Name = "SettingsTabPage";
            this.SettingsTabPage.Size = new System.Drawing.Size(438, 332);
            this.SettingsTabPage.TabIndex = 2;
            this.SettingsTabPage.Text = "Settings";
            this.SettingsTabPage.UseVisualStyleBackColor = true;
            // 
            // WindowsServiceGroupBox
            // 
            this.WindowsServiceGroupBox.AutoSize = true;
            this.WindowsServiceGroupBox.Controls.Add(this.WindowsServiceDescriptionLabel);
            this.WindowsServiceGroupBox.Controls.Add(this.WindowsServiceCheckBox);
            this.WindowsServiceGroupBox.Location = new System.Drawing.Point(8, 155);
            this.WindowsServiceGroupBox.Name = "WindowsServiceGroupBox";
            this.WindowsServiceGroupBox.Size = new System.Drawing.Size(422, 114);
            this.WindowsServiceGroupBox.TabIndex = 3;
            this.WindowsServiceGroupBox.TabStop = false;
            // 
            // WindowsServiceDescriptionLabel
            // 
            this.WindowsServiceDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.WindowsServiceDescriptionLabel.Location = new System.Drawing.Point(6, 39);
            this.WindowsServiceDescriptionLabel.Name = "WindowsServiceDescriptionLabel";
            this.WindowsServiceDescriptionLabel.Size = new System.Drawing.Size(410, 59);
            this.WindowsServiceDescriptionLabel.TabIndex = 1;
            this.WindowsServiceDescriptionLabel.Text = resources.GetString("WindowsServiceDescriptionLabel.Text");
            // 
            // WindowsServiceCheckBox
            // 
            this.WindowsServiceCheckBox.AutoSize = true;
            this.WindowsServiceCheckBox.Location = new System.Drawing.Point(6, 19);
            this.WindowsServiceCheckBox.Name = "WindowsServiceCheckBox";
            this.WindowsServiceCheckBox.Size = new System.Drawing.Size(131, 17);
            this.WindowsServiceCheckBox.TabIndex = 0;
            this.WindowsServiceCheckBox.Text = "Use Windows Service";
            this.WindowsServiceCheckBox.UseVisualStyleBackColor = true;
            this.WindowsServiceCheckBox.CheckedChanged += new System.EventHandler(this.WindowsServiceChecked);
            // 
            // ShellExtensionGroupBox
            // 
            this.ShellExtensionGroupBox.AutoSize = true;
            this.ShellExtensionGroupBox.Controls.Add(this.ShellExtensionDescriptionLabel);
            this.ShellExtensionGroupBox.Controls.Add(this.ShellExtensionCheckBox);
            this.ShellExtensionGroupBox.Location = new System.Drawing.Point(8, 3);
            this.ShellExtensionGroupBox.Name = "ShellExtensionGroupBox";
            this.ShellExtensionGroupBox.Size = new System.Drawing.Size(422, 146);
            this.ShellExtensionGroupBox.TabIndex = 2;
            this.ShellExtensionGroupBox.TabStop = false;
            // 
            // ShellExtensionDescriptionLabel
            // 
            this.ShellExtensionDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ShellExtensionDescriptionLabel.Location = new System.Drawing.Point(6, 39);
            this.ShellExtensionDescriptionLabel.Name = "ShellExtensionDescriptionLabel";
            this.ShellExtensionDescriptionLabel.Size = new System.Drawing.Size(410, 91);
            this.ShellExtensionDescriptionLabel.TabIndex = 1;
            this.ShellExtensionDescriptionLabel.Text = resources.GetString("ShellExtensionDescriptionLabel.Text");
            // 
            // ShellExtensionCheckBox
            // 
            this.ShellExtensionCheckBox.AutoSize = true;
            this.ShellExtensionCheckBox.Location = new System.Drawing.Point(6, 19);
            this.ShellExtensionCheckBox.Name = "ShellExtensionCheckBox";
            this.ShellExtensionCheckBox.Size = new System.Drawing.Size(161, 17);
            this.ShellExtensionCheckBox.TabIndex = 0;
            this.ShellExtensionCheckBox.Text = "Use Explorer Shell Extension";
            this.ShellExtensionCheckBox.UseVisualStyleBackColor = true;
            this.ShellExtensionCheckBox.CheckedChanged += new System.EventHandler(this.ShellExtensionChecked);
            // 
            // AboutTabPage
            // 
            this.AboutTabPage.Controls.Add(this.AboutLabel);
            this.AboutTabPage.Location = new System.Drawing.Point(4, 22);
            this.AboutTabPage.Name = "AboutTabPage";
            this.AboutTabPage.Size = new System.Drawing.Size(438, 332);
            this.AboutTabPage.TabIndex = 3;
            this.AboutTabPage.Text = "About";
            this.AboutTabPage.UseVisualStyleBackColor = true;
            // 
            // AboutLabel
            // 
            this.AboutLabel.Location = new System.Drawing.Point(8, 10);
            this.AboutLabel.Name = "AboutLabel";
            this.AboutLabel.Size = new System.Drawing.Size(412, 91);
            this.AboutLabel.TabIndex = 0;
            this.AboutLabel.Text = "Processor Affinity Manager Version 1.0 by ZalbeNo";
            // 
            // ProcessDefaultsOpenDialog
            // 
            this.ProcessDefaultsOpenDialog.SupportMultiDottedExtensions = true;
            this.ProcessDefaultsOpenDialog.Title = "Pick file to which to apply a default processor affinity";
            // 
            // ShortcutTargetOpenDialog
            // 
            this.ShortcutTargetOpenDialog.FileName = "openFileDialog1";
            // 
            // Manager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(446, 358);
            this.Controls.Add(this.MainTabView);
            this.MinimumSize = new System.Drawing.Size(454, 388);
            this.Name = "Manager";
            this.Text = "Processor Affinity Manager";
            this.MainTabView.ResumeLayout(false);
            this.CurrentProcessesTabPage.ResumeLayout(false);
            this.ProcessDefaultsTabPage.ResumeLayout(false);
            this.ToolsTabPage.ResumeLayout(false);
            this.DragNDropGroupBox.ResumeLayout(false);
            this.ShortcutGroupBox.ResumeLayout(false);
            this.SettingsTabPage.ResumeLayout(false);
            this.SettingsTabPage.PerformLayout();
            this.WindowsServiceGroupBox.ResumeLayout(false);
            this.WindowsServiceGroupBox.PerformLayout();
            this.ShellExtensionGroupBox.ResumeLayout(false);
            this.ShellExtensionGroupBox.PerformLayout();
            this.AboutTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
