/*
 * Loads a PAC file into a native pacfile, lists one row per sound and writes chosen rows out as
 * .wav files. OpenPac first calls FreePac to drop the previous file, then loads and walks the
 * sample list. Each row's Tag holds a pointer to that row's SampleEntry, which ExportSamples
 * passes to ExportSample. The fields m_pac and m_prefix are shared by these methods. The row
 * pointers are valid only while m_pac lives, so FreePac clears the rows before it destroys the
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PACManager
{
	/// <summary>
	/// The program's window: opens a PAC file, lists its sounds and exports them as .wav files.
	/// Each handler asks for its path with a file dialog, then hands it to the part that works on
	/// it (OpenPac, ExportSamples).
	/// </summary>
	internal unsafe class PACManagerDialog : Form
	{
		/// <summary>
		/// The loaded pacfile, owned by this dialog; null while no file is open.
		/// </summary>
		private pacfile* m_pac;
		/// <summary>
		/// Export file name prefix: the bank's name, or the PAC file's name without extension when
		/// it has no bank.
		/// </summary>
		private string m_prefix;

		private IContainer components;
		private Button buttonOpen;
		private Button buttonExport;
		private Button buttonExportAll;
		private Label labelFile;
		internal ListView listSamples;
		private ColumnHeader columnName;
		private ColumnHeader columnFormat;
		private ColumnHeader columnRate;
		private ColumnHeader columnChannels;
		private ColumnHeader columnDuration;
		private ColumnHeader columnLoopStart;
		private ColumnHeader columnLoopLength;

		public PACManagerDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			buttonOpen = new Button();
			buttonExport = new Button();
			buttonExportAll = new Button();
			labelFile = new Label();
			listSamples = new ListView();
			columnName = new ColumnHeader();
			columnFormat = new ColumnHeader();
			columnRate = new ColumnHeader();
			columnChannels = new ColumnHeader();
			columnDuration = new ColumnHeader();
			columnLoopStart = new ColumnHeader();
			columnLoopLength = new ColumnHeader();
			SuspendLayout();
			buttonOpen.Location = new Point(12, 12);
			buttonOpen.Size = new Size(100, 25);
			buttonOpen.Text = "&Open...";
			buttonOpen.Click += buttonOpen_Click;
			buttonExport.Location = new Point(118, 12);
			buttonExport.Size = new Size(100, 25);
			buttonExport.Text = "&Export...";
			buttonExport.Click += buttonExport_Click;
			buttonExportAll.Location = new Point(224, 12);
			buttonExportAll.Size = new Size(100, 25);
			buttonExportAll.Text = "Export &All...";
			buttonExportAll.Click += buttonExportAll_Click;
			labelFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			labelFile.Location = new Point(12, 44);
			labelFile.Size = new Size(676, 20);
			labelFile.Text = "No file open.";
			columnName.Text = "Name";
			columnName.Width = 200;
			columnFormat.Text = "Format";
			columnFormat.Width = 70;
			columnRate.Text = "Rate";
			columnRate.Width = 70;
			columnChannels.Text = "Channels";
			columnChannels.Width = 70;
			columnDuration.Text = "Duration";
			columnDuration.Width = 80;
			columnLoopStart.Text = "Loop start";
			columnLoopStart.Width = 80;
			columnLoopLength.Text = "Loop length";
			columnLoopLength.Width = 80;
			listSamples.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			listSamples.Columns.AddRange(new ColumnHeader[] { columnName, columnFormat, columnRate, columnChannels, columnDuration, columnLoopStart, columnLoopLength });
			listSamples.FullRowSelect = true;
			listSamples.HideSelection = false;
			listSamples.Location = new Point(12, 68);
			listSamples.Size = new Size(676, 380);
			listSamples.View = View.Details;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(700, 460);
			Controls.Add(buttonOpen);
			Controls.Add(buttonExport);
			Controls.Add(buttonExportAll);
			Controls.Add(labelFile);
			Controls.Add(listSamples);
			MinimumSize = new Size(500, 300);
			StartPosition = FormStartPosition.CenterScreen;
			Text = "PAC Manager";
			ResumeLayout(false);
		}

		private void buttonOpen_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "PAC files (*.pac)|*.pac|All files (*.*)|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					OpenPac(dialog.FileName);
				}
			}
		}

		private void buttonExport_Click(object sender, EventArgs e)
		{
			if (listSamples.SelectedItems.Count == 0)
			{
				ShowError("Select the sounds to export first.");
				return;
			}
			AskFolderAndExport(listSamples.SelectedItems);
		}

		private void buttonExportAll_Click(object sender, EventArgs e)
		{
			if (listSamples.Items.Count == 0)
			{
				ShowError("Open a PAC file first.");
				return;
			}
			AskFolderAndExport(listSamples.Items);
		}

		/// <summary>
		/// Rows are copied into a List so that ExportSamples gets the same IList whether it exports
		/// the selection or every item.
		/// </summary>
		private void AskFolderAndExport(System.Collections.IEnumerable items)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = "Folder to write the .wav files to";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					var list = new List<ListViewItem>();
					foreach (ListViewItem item in items)
					{
						list.Add(item);
					}
					ExportSamples(dialog.SelectedPath, list);
				}
			}
		}

		/// <summary>
		/// Loads the file, in place of the one open before, and lists its sounds. A file that cannot
		/// be loaded leaves a message and an empty list.
		/// </summary>
		internal bool OpenPac(string fileName)
		{
			FreePac();
			// 56 bytes is the pacfile size; InitPacFile empties the list and the byte buffer and
			// leaves the bank reader null.
			pacfile* pac = Module1.InitPacFile((pacfile*)Module1.@new(56u));
			int hr;
			// fixed pins the string, so LoadPacFile gets its null-terminated UTF-16 chars without
			// a copy.
			fixed (char* name = fileName)
			{
				hr = Module1.LoadPacFile(pac, name);
			}
			if (hr < 0)
			{
				Module1.DestroyPacFile(pac, 1u);
				// LoadPacFile returns HRESULT_FROM_WIN32(11) for a file with no sound; any other
				// code becomes the platform's message for it. m_pac stays null, since FreePac has
				// already run.
				ShowError((hr == Module1.HRESULT_FROM_WIN32(11u))
					? (fileName + " is not a PAC file: it holds no sound.")
					: (fileName + " cannot be read: " + Marshal.GetExceptionForHR(hr).Message));
				return false;
			}
			m_pac = pac;
			m_prefix = Path.GetFileNameWithoutExtension(fileName);
			// The bank reader pointer at +16 is nonzero only when the file held a wave bank.
			if (*(int*)((nint)pac + 16) != 0)
			{
				m_prefix = new string(Module1.GetBankName((DirectX.WaveBankReader*)((nint)pac + 16)));
			}
			labelFile.Text = fileName + "    Bank: " + ((*(int*)((nint)pac + 16) != 0) ? m_prefix : "(none)");
			// The list is circular: the walk starts at the head's next node and stops on returning
			// to the head, so an empty list adds no rows.
			int head = *(int*)pac;
			int index = 0;
			listSamples.BeginUpdate();
			for (int node = *(int*)head; node != head; node = *(int*)Module1.GetSampleNodeNext((std.SampleNode*)node), index++)
			{
				SampleEntry* entry = Module1.GetSampleNodeValue((std.SampleNode*)node);
				uint rate = *(uint*)((nint)entry + 4);
				// Duration is samples divided by rate, e.g. 88200 at 44100 Hz gives "2.000 s"; a
				// zero rate leaves the cell empty.
				ListViewItem item = new ListViewItem(new string[] {
					SampleName(entry) ?? index.ToString(),
					FormatName(*(ushort*)entry),
					rate + " Hz",
					(*(ushort*)((nint)entry + 2)).ToString(),
					(rate == 0u) ? "" : ((*(uint*)((nint)entry + 8) / (double)rate).ToString("0.000") + " s"),
					(*(uint*)((nint)entry + 12)).ToString(),
					(*(uint*)((nint)entry + 16)).ToString() });
				item.Tag = (IntPtr)entry;
				listSamples.Items.Add(item);
			}
			listSamples.EndUpdate();
			return true;
		}

		/// <summary>
		/// Writes each item's sound into the folder as prefix_name.wav (the bank's name, or the
		/// PAC's without a bank; the index where a sound has no name). Stops at the first file that
		/// cannot be written, with a message. Returns the count written.
		/// </summary>
		internal int ExportSamples(string folder, IList<ListViewItem> items)
		{
			char[] invalid = Path.GetInvalidFileNameChars();
			int written = 0;
			foreach (ListViewItem item in items)
			{
				// item.Text is the first column, the name or the index; each invalid character
				// becomes '_', so prefix "bank" and name "a:b" give bank_a_b.wav.
				string name = m_prefix + "_" + item.Text;
				foreach (char c in invalid)
				{
					name = name.Replace(c, '_');
				}
				string path = Path.Combine(folder, name + ".wav");
				IntPtr fileName = Marshal.StringToHGlobalAnsi(path);
				int hr = Module1.ExportSample(m_pac, (SampleEntry*)(void*)(IntPtr)item.Tag, (sbyte*)(void*)fileName);
				Marshal.FreeHGlobal(fileName);
				// Files written before a failure stay on disk and are counted in the result.
				if (hr < 0)
				{
					ShowError(path + " cannot be written.");
					break;
				}
				written++;
			}
			return written;
		}

		private string SampleName(SampleEntry* entry)
		{
			std.StringBlock* name = Module1.FindSampleName(m_pac, entry);
			// Null for RIFF sounds or unnamed entries; an empty name counts as none, so the caller
			// falls back to the index.
			if (name == null || Module1.GetStringLength(name) == 0u)
			{
				return null;
			}
			std.StringIterator begin;
			Module1.GetStringBegin(name, &begin);
			return new string(Module1.GetIteratorPointer(&begin), 0, (int)Module1.GetStringLength(name));
		}

		private static string FormatName(ushort tag)
		{
			// Format tags: 1 PCM, 2 ADPCM, 353 and 354 xWMA, 358 XMA2; any other shows as four hex
			// digits, e.g. 357 as 0x0165.
			switch (tag)
			{
			case 1:
				return "PCM";
			case 2:
				return "ADPCM";
			case 353:
			case 354:
				return "xWMA";
			case 358:
				return "XMA2";
			}
			return "0x" + tag.ToString("X4");
		}

		private void ShowError(string text)
		{
			MessageBox.Show(this, text, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void FreePac()
		{
			listSamples.Items.Clear();
			labelFile.Text = "No file open.";
			// FreePac also runs before the first open and when the form closes, so m_pac may be
			// null.
			if (m_pac != null)
			{
				Module1.DestroyPacFile(m_pac, 1u);
				m_pac = null;
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			FreePac();
			base.OnFormClosed(e);
		}
	}
}
