/*
 * Builds a PAC image of filler bytes, one wave bank and two RIFF sounds, loads it through Module1
 * and checks what the loader found. The test walks the sample list by raw pointer and reads each
 * entry's fields, then exports every sound and compares chunks with the source data. Other tests
 * reuse Pac, Wave and the sample arrays.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;
using static TestBanks;

public unsafe class PacFileTests
{
	/// <summary>
	/// Filler whose values depend on the seed, so different runs of bytes can be told apart.
	/// </summary>
	internal static byte[] Bytes(int n, int seed) => Enumerable.Range(0, n).Select(i => (byte)(i * 5 + seed)).ToArray();

	/// A RIFF WAVE sound: 16-bit PCM, then the given chunks after its data.
	internal static byte[] Wave(ushort channels, uint rate, byte[] data, byte[] after = null)
	{
		var w = new BinaryWriter(new MemoryStream());
		after = after ?? new byte[0];
		// The RIFF size is 4 for WAVE, 24 for fmt and 8 for the data header, plus the data and
		// trailing chunks; the data chunk length covers only the samples.
		w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data.Length + after.Length); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		w.Write(16); w.Write((ushort)1); w.Write(channels); w.Write(rate); w.Write(rate * channels * 2u); w.Write((ushort)(channels * 2)); w.Write((ushort)16);
		w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data.Length); w.Write(data); w.Write(after);
		return ((MemoryStream)w.BaseStream).ToArray();
	}

	/// An smpl chunk with one forward loop over samples first..last.
	static byte[] Smpl(uint first, uint last)
	{
		var w = new BinaryWriter(new MemoryStream());
		// 60 bytes is a 36-byte header plus one 24-byte loop. The loop count is the eighth word,
		// and the loop start and inclusive end are the twelfth and thirteenth.
		w.Write(Encoding.ASCII.GetBytes("smpl")); w.Write(60);
		foreach (uint v in new uint[] { 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, first, last, 0, 0 })
			w.Write(v);
		return ((MemoryStream)w.BaseStream).ToArray();
	}

	/// <summary>
	/// Each size is a whole number of frames: 400 stereo bytes is 100 samples, 302 mono bytes is
	/// 151 and 1000 stereo bytes is 250.
	/// </summary>
	internal static readonly byte[] Music = Bytes(400, 1), Voice = Bytes(2560, 2), Click = Bytes(302, 3), Loop = Bytes(1000, 4);

	/// Leading bytes, a bank (a named PCM entry and an xWMA entry with a seek table), two RIFF
	/// sounds (the second with an smpl loop) with other bytes between them.
	internal static byte[] Pac() => new[] {
		Bytes(37, 9),
		Build("Effects", 0, 16,
			new Entry { Format = Format(Pcm, 2, 44100, 4, true), Duration = 100, LoopStart = 10, LoopLength = 80, Data = Music, Name = "music" },
			new Entry { Format = Format(Wma, 2, 48000, 1 << 5 | 2), Duration = 3072, Data = Voice, Seek = new uint[] { 4096, 8192 }, Name = "voice" }),
		Wave(1, 22050, Click), Bytes(11, 5), Wave(2, 32000, Loop, Smpl(100, 199)) }.SelectMany(x => x).ToArray();

	/// <summary>
	/// The pacfile is returned whether or not loading succeeds, so the caller destroys it either
	/// way.
	/// </summary>
	internal static pacfile* Load(string path, out int hr)
	{
		pacfile* pac = Module1.InitPacFile((pacfile*)Module1.@new(56u));
		fixed (char* name = path)
			hr = Module1.LoadPacFile(pac, name);
		return pac;
	}

	/// <summary>
	/// Reads a SampleEntry as two ushorts (format tag, channel count) followed by four uints (rate,
	/// sample count, loop start, loop length).
	/// </summary>
	static uint[] Entry(SampleEntry* e) => new uint[] { *(ushort*)e, *(ushort*)((byte*)e + 2), ((uint*)e)[1], ((uint*)e)[2], ((uint*)e)[3], ((uint*)e)[4] };

	static byte[] Chunk(byte[] wav, string tag)
	{
		// Walks chunks after the RIFF header in steps of 8 plus size, with no pad bytes, the same
		// layout that Wave and Smpl write.
		for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
			if (Encoding.ASCII.GetString(wav, at, 4) == tag)
				return wav.Skip(at + 8).Take(BitConverter.ToInt32(wav, at + 4)).ToArray();
		return null;
	}

	static byte[] Export(pacfile* pac, SampleEntry* entry, string path)
	{
		IntPtr name = Marshal.StringToHGlobalAnsi(path);
		Assert.Equal(0, Module1.ExportSample(pac, entry, (sbyte*)name));
		Marshal.FreeHGlobal(name);
		return File.ReadAllBytes(path);
	}

	[Fact]
	public void ListsEverySoundAndExportsEachAsWave()
	{
		string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
		File.WriteAllBytes(Path.Combine(dir, "a.pac"), Pac());
		pacfile* pac = Load(Path.Combine(dir, "a.pac"), out int hr);
		Assert.Equal(0, hr);
		// The bank is found after the 37 leading bytes.
		Assert.Equal(37u, Module1.GetBankOffset(pac));
		Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "pac*.xwb"));
		Assert.Equal(4u, Module1.GetSampleCount((std.SampleList*)pac));
		// The list is circular: the head node's address is at offset 0, each node starts with its
		// next pointer and holds the entry at offset 8, and four hops lead back to the head.
		// Reading pointers as int requires a 32-bit process.
		int head = *(int*)pac;
		var entries = new SampleEntry*[4];
		int node = *(int*)head;
		for (int i = 0; i < 4; i++, node = *(int*)node)
			entries[i] = (SampleEntry*)(node + 8);
		Assert.Equal(head, node);

		// Bank entries come first, in bank order, followed by the RIFF sounds in file order.
		Assert.Equal(new uint[] { 1, 2, 44100, 100, 10, 80 }, Entry(entries[0]));
		Assert.Equal(new uint[] { 0x161, 2, 48000, 3072, 0, 0 }, Entry(entries[1]));
		Assert.Equal(new uint[] { 1, 1, 22050, 151, 0, 0 }, Entry(entries[2]));
		// The smpl loop over samples 100 to 199 inclusive becomes start 100, length 100.
		Assert.Equal(new uint[] { 1, 2, 32000, 250, 100, 100 }, Entry(entries[3]));
		std.StringBlock* name = Module1.FindSampleName(pac, entries[1]);
		Assert.Equal("voice", new string((sbyte*)name, 0, (int)Module1.GetStringLength(name)));
		Assert.True(Module1.FindSampleName(pac, entries[2]) == null);

		byte[] music = Export(pac, entries[0], Path.Combine(dir, "0.wav"));
		Assert.Equal("WAVE", Encoding.ASCII.GetString(music, 8, 4));
		Assert.Equal(new byte[] { 1, 0, 2, 0, 0x44, 0xAC, 0, 0 }, Chunk(music, "fmt ").Take(8));
		Assert.Equal(Music, Chunk(music, "data"));
		byte[] voice = Export(pac, entries[1], Path.Combine(dir, "1.wav"));
		Assert.Equal("XWMA", Encoding.ASCII.GetString(voice, 8, 4));
		Assert.Equal(new byte[] { 0x61, 1, 2, 0 }, Chunk(voice, "fmt ").Take(4));
		// The seek values 4096 and 8192 come out as a dpds chunk of little-endian uints.
		Assert.Equal(new byte[] { 0, 16, 0, 0, 0, 32, 0, 0 }, Chunk(voice, "dpds"));
		Assert.Equal(Voice, Chunk(voice, "data"));
		Assert.Equal(Wave(1, 22050, Click), Export(pac, entries[2], Path.Combine(dir, "2.wav")));
		Assert.Equal(Loop, Chunk(Export(pac, entries[3], Path.Combine(dir, "3.wav")), "data"));
		IntPtr missing = Marshal.StringToHGlobalAnsi(Path.Combine(dir, "no", "x.wav"));
		Assert.Equal(unchecked((int)0x80004005), Module1.ExportSample(pac, entries[2], (sbyte*)missing));
		Marshal.FreeHGlobal(missing);
		Module1.DestroyPacFile(pac, 1u);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void FileWithoutSoundAndMissingFileAreErrors()
	{
		string path = Path.GetTempFileName();
		File.WriteAllBytes(path, Bytes(500, 7));
		pacfile* pac = Load(path, out int hr);
		// Filler bytes with no bank or RIFF sound give this code; once the file is deleted, the
		// same path gives another.
		Assert.Equal(Module1.HRESULT_FROM_WIN32(11u), hr);
		Module1.DestroyPacFile(pac, 1u);
		File.Delete(path);
		pac = Load(path, out hr);
		Assert.Equal(Module1.HRESULT_FROM_WIN32(2u), hr);
		Module1.DestroyPacFile(pac, 1u);
	}
}
