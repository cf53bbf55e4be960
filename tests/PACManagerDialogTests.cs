/*
 * Drives the PAC manager dialog end to end. It writes the sample PAC to a temporary folder, opens
 * it twice and checks the list view rows. It then exports each row as a WAV named after the bank
 * and the row text.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class PACManagerDialogTests
{
	[Fact]
	public void OpensAPacThroughTheDialogAndExportsItsSounds()
	{
		string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		string pac = Path.Combine(dir, "a.pac");
		File.WriteAllBytes(pac, PacFileTests.Pac());
		using (var dialog = new PACManager.PACManagerDialog())
		{
			Assert.True(dialog.OpenPac(pac));
			// A second open replaces the rows, so four remain rather than eight.
			Assert.True(dialog.OpenPac(pac));
			var items = dialog.listSamples.Items.Cast<ListViewItem>().ToList();
			Assert.Equal(new[] { "music", "voice", "2", "3" }, items.Select(x => x.Text));
			// 100 samples at 44100 Hz is about 0.00227 s, shown to three places.
			Assert.Equal(new[] { "PCM", "44100 Hz", "2", "0.002 s", "10", "80" }, items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(x => x.Text));
			Assert.Equal("xWMA", items[1].SubItems[1].Text);
			Assert.Equal(4, dialog.ExportSamples(dir, items));
			dialog.Close();
		}
		Assert.Equal(new[] { "Effects_2.wav", "Effects_3.wav", "Effects_music.wav", "Effects_voice.wav", "a.pac" },
			Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x, System.StringComparer.Ordinal));
		// An embedded RIFF sound is written back byte for byte.
		Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "Effects_2.wav")), PacFileTests.Wave(1, 22050, PacFileTests.Click));
		Directory.Delete(dir, true);
	}
}
