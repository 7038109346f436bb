using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Sudoku.ComCtl
{
	///<summary>
	///Open file dialog with the caller's panel (a preview) beside the list of files.
	/// Windows' common dialog and its hooks don't exist under Mono, so this is a dialog of its own.
	/// SelectionChanged: Event raised with the path of the selected entry and the caller's panel.
	/// ChosenFile: file chosen with OK, null when cancelled.
	///</summary>
	public class OpenFileDialog : System.Windows.Forms.Form
	{
		public delegate void SelectionChangedHandler(string path, Panel pnl);
		public event SelectionChangedHandler SelectionChanged;

		private Label lblFolder = new Label();
		private ListBox lstFiles = new ListBox();
		private ComboBox cboFilter = new ComboBox();
		private Button btnOk = new Button();
		private Button btnCancel = new Button();
		private Panel pnlPreview = null;
		private IntPtr ownerHandle;

		// patterns of each filter, the folder shown and the full paths of its entries
		private List<string> filterPatterns = new List<string>();
		private string folder = Directory.GetCurrentDirectory();
		private List<string> entries = new List<string>();
		private string chosenFile = null;

		public string ChosenFile
		{
			get { return chosenFile; }
		}

		///<summary>
		///The filter comes in the Win32 form: description \0 patterns \0 ... \0\0, the patterns split by ';'.
		///</summary>
		public OpenFileDialog(string defaultExt, string fileName, string filter, Panel pnl, IntPtr owner)
		{
			// Example: "Sudoku\0*.sfs;*.txt\0\0" splits into "Sudoku", "*.sfs;*.txt", "", "". That
			// gives one filter, because the loop stops at the first empty description.
			string[] parts = filter.Split('\0');
			// A final description with no patterns after it is dropped, since its pattern index
			// would fall outside the array.
			for (int i = 0; i + 1 < parts.Length && parts[i].Length > 0; i += 2)
			{
				cboFilter.Items.Add(parts[i]);
				filterPatterns.Add(parts[i + 1]);
			}
			pnlPreview = pnl;
			ownerHandle = owner;

			Text = "Open Sudoku puzzle";
			ClientSize = new Size(560, 330);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;

			lblFolder.SetBounds(8, 8, 544, 20);
			lstFiles.SetBounds(8, 32, 272, 250);
			// The caller's panel is required: it is positioned and added here, so a null panel
			// throws.
			pnlPreview.SetBounds(288, 32, 264, 250);
			cboFilter.SetBounds(8, 294, 272, 21);
			cboFilter.DropDownStyle = ComboBoxStyle.DropDownList;
			btnOk.SetBounds(392, 292, 75, 24);
			btnOk.Text = "OK";
			btnCancel.SetBounds(477, 292, 75, 24);
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { lblFolder, lstFiles, pnlPreview, cboFilter, btnOk, btnCancel });

			lstFiles.SelectedIndexChanged += new EventHandler(lstFiles_SelectedIndexChanged);
			lstFiles.DoubleClick += new EventHandler(OpenSelection);
			btnOk.Click += new EventHandler(OpenSelection);
			cboFilter.SelectedIndexChanged += new EventHandler(cboFilter_SelectedIndexChanged);
		}

		///<summary>
		///Show the dialog, modal and owned by the caller's window.
		///</summary>
		public new void Show()
		{
			// Control.FromHandle gives null for a handle that maps to no control in this process,
			// and the dialog then opens with no owner.
			ShowDialog(Control.FromHandle(ownerHandle));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Setting the index raises SelectedIndexChanged, which fills the list for the first
			// time. At least one filter is required, because index 0 must exist.
			cboFilter.SelectedIndex = 0;
		}

		///<summary>
		///List the way up, the subfolders and the files that match the chosen filter.
		///</summary>
		private void FillList()
		{
			lblFolder.Text = folder;
			lstFiles.Items.Clear();
			entries.Clear();

			// At a root folder GetParent gives null, so no "[..]" entry is listed there.
			DirectoryInfo parent = Directory.GetParent(folder);
			if (parent != null)
				AddEntry("[..]", parent.FullName);

			try
			{
				string[] folders = Directory.GetDirectories(folder);
				Array.Sort(folders);
				foreach (string dir in folders)
					AddEntry("[" + Path.GetFileName(dir) + "]", dir);

				List<string> files = new List<string>();
				// Patterns of one filter may match the same file, so a file found twice is listed
				// only once.
				foreach (string pattern in filterPatterns[cboFilter.SelectedIndex].Split(';'))
				{
					if (pattern.Length > 0)
					{
						foreach (string file in Directory.GetFiles(folder, pattern))
						{
							if (!files.Contains(file))
								files.Add(file);
						}
					}
				}
				files.Sort();
				foreach (string file in files)
					AddEntry(Path.GetFileName(file), file);
			}
			catch (UnauthorizedAccessException)
			{
				// a folder that can't be read shows only the way up
			}
			catch (IOException)
			{
				// and so does one removed meanwhile
			}

			// nothing is selected yet
			OnSelectionChanged(folder);
		}

		private void AddEntry(string name, string path)
		{
			lstFiles.Items.Add(name);
			// entries runs parallel to the list: item i of lstFiles is path i of entries, so both
			// are added and cleared together.
			entries.Add(path);
		}

		protected virtual void OnSelectionChanged(string path)
		{
			if (SelectionChanged != null)
				SelectionChanged(path, pnlPreview);
		}

		private void lstFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Clearing the list sets the index to -1, and that is not reported.
			if (lstFiles.SelectedIndex >= 0)
				OnSelectionChanged(entries[lstFiles.SelectedIndex]);
		}

		private void cboFilter_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillList();
		}

		///<summary>
		///OK or double click: go into a folder, or choose a file and close.
		///</summary>
		private void OpenSelection(object sender, EventArgs e)
		{
			if (lstFiles.SelectedIndex < 0)
				return;

			string path = entries[lstFiles.SelectedIndex];
			// "[..]" and folder entries go into the folder. A path removed since listing matches
			// neither branch, and nothing happens.
			if (Directory.Exists(path))
			{
				folder = path;
				FillList();
			}
			else if (File.Exists(path))
			{
				chosenFile = path;
				// Assigning DialogResult closes the modal dialog, and ChosenFile is already set by
				// then.
				DialogResult = DialogResult.OK;
			}
		}
	}
}
