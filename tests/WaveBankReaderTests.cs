/*
 * Checks Module1's WaveBankReader against banks built in memory by TestBanks.Build. Each bank is
 * written to a temporary file, opened, then queried for its bank name, entry names, formats, data,
 * metadata and seek tables. Formats are read back as raw 16-bit words, and the names map is walked
 * through fixed offsets in the reader's private state. Every Open is followed by
 * DisposeWaveBankReader, even after a failed open, since Open constructs the reader anew each
 * time. The failure test compares HRESULTs for missing files, a bad signature, truncation, bad
 * indexes and a short buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DirectX;
using Xunit;
using static TestBanks;

public unsafe class WaveBankReaderTests
{
	const int E_FAIL = unchecked((int)0x80004005);

	/// <summary>
	/// Gives deterministic bytes that differ per seed; for example, seed 1 gives 1, 8, 15 and so
	/// on.
	/// </summary>
	static byte[] Bytes(int n, int seed) => Enumerable.Range(0, n).Select(i => (byte)(i * 7 + seed)).ToArray();

	static int Open(WaveBankReader* r, byte[] bank, string path = null)
	{
		Module1.CreateWaveBankReader(r);
		// With a null bank the given path is opened as it is, which the missing-file cases rely
		// on. Otherwise a fresh temporary file receives the bank bytes.
		string file = path ?? Path.GetTempFileName();
		if (bank != null)
			File.WriteAllBytes(file, bank);
		try
		{
			fixed (char* p = file)
				return Module1.OpenWaveBank(r, p);
		}
		finally
		{
			// The temporary file is removed once the open call returns, whatever its result, so no
			// file outlives the test.
			if (bank != null)
				File.Delete(file);
		}
	}

	static byte[] Data(WaveBankReader* r, uint index)
	{
		byte* p = null;
		uint size = 0;
		// The bytes are copied into a managed array so later comparisons do not depend on the
		// returned pointer.
		Assert.Equal(0, Module1.GetWaveData(r, index, &p, &size));
		var a = new byte[size];
		Marshal.Copy((IntPtr)p, a, 0, (int)size);
		return a;
	}

	static uint[] Meta(WaveBankReader* r, uint index)
	{
		// Metadata is read as five dwords. The tests show them as duration, loop start, loop
		// length, offset within the wave data and length in bytes.
		var m = new uint[5];
		fixed (uint* p = m)
			Assert.Equal(0, Module1.GetWaveMetadata(r, index, (WaveBankReader.Metadata*)p));
		return m;
	}

	// The format as its 16-bit words.
	static ushort[] WaveFormat(WaveBankReader* r, uint index, uint words)
	{
		var f = new ushort[words];
		// The buffer size is passed in bytes, two per word.
		fixed (ushort* p = f)
			Assert.Equal(0, Module1.GetWaveFormat(r, index, (tWAVEFORMATEX*)p, words * 2));
		return f;
	}

	static uint Dword(ushort[] f, int word) => f[word] | (uint)f[word + 1] << 16;

	// The names map, walked from its root (node: left +0, right +8, isnil +13, key +16, value +40).
	static Dictionary<string, uint> Names(WaveBankReader* r)
	{
		var names = new Dictionary<string, uint>();
		// The reader's state holds the map's head node at offset 180 and its count at 184. The
		// walk must find exactly that many nodes.
		int head = *(int*)(*(int*)r + 180);
		void Walk(int n)
		{
			// The nil byte ends the in-order recursion at leaves and at the head.
			if (*(byte*)(n + 13) != 0)
				return;
			Walk(*(int*)n);
			int key = n + 16, size = *(int*)(key + 16);
			// Keys shorter than 16 characters are stored inline; longer ones sit behind the
			// pointer at the key's start.
			sbyte* chars = *(int*)(key + 20) < 16 ? (sbyte*)key : (sbyte*)*(int*)key;
			names.Add(new string(chars, 0, size), *(uint*)(n + 40));
			Walk(*(int*)(n + 8));
		}
		Walk(*(int*)(head + 4));
		Assert.Equal(*(int*)(*(int*)r + 184), names.Count);
		return names;
	}

	[Fact]
	public void OpensBankWithPcmAndAdpcmEntriesAndNames()
	{
		byte[] music = Bytes(400, 1), voice = Bytes(140, 2);
		byte[] bank = Build("Sounds", 0, 16,
			new Entry { Format = Format(Pcm, 2, 44100, 4, true), Duration = 100, LoopStart = 10, LoopLength = 80, Data = music, Name = "music" },
			new Entry { Format = Format(Adpcm, 1, 22050, 48), Duration = 256, Data = voice, Name = "a long voice name, longer than sixteen" });
		WaveBankReader r;
		Assert.Equal(0, Open(&r, bank));
		Assert.Equal("Sounds", new string(Module1.GetBankName(&r)));
		Assert.Equal(new Dictionary<string, uint> { ["music"] = 0, ["a long voice name, longer than sixteen"] = 1 }, Names(&r));

		// PCM: tag, channels, rate, bytes/s, block align, bits, cbSize.
		var pcm = WaveFormat(&r, 0, 9);
		// Block align 4 at 44100 Hz gives 176400 bytes per second. The bits flag selects 16 bits,
		// and PCM carries no extra bytes.
		Assert.Equal(new uint[] { 1, 2, 44100, 176400, 4, 16, 0 }, new[] { pcm[0], pcm[1], Dword(pcm, 2), Dword(pcm, 4), pcm[6], pcm[7], pcm[8] });
		// ADPCM: block align (48 + 22) * 1, 128 samples per block, 7 coefficients.
		var adpcm = WaveFormat(&r, 1, 25);
		// Bytes per second is 70 * 22050 / 128 = 12058 after integer division. cbSize 32 covers
		// the samples-per-block word, the coefficient count and seven coefficient pairs of two
		// words each.
		Assert.Equal(new uint[] { 2, 1, 22050, 70 * 22050 / 128, 70, 4, 32, 128, 7 },
			new[] { adpcm[0], adpcm[1], Dword(adpcm, 2), Dword(adpcm, 4), adpcm[6], adpcm[7], adpcm[8], adpcm[9], adpcm[10] });
		Assert.Equal(new short[] { 256, 0, 512, -256, 0, 0, 192, 64, 240, 0, 460, -208, 392, -232 }, adpcm.Skip(11).Select(x => (short)x));

		Assert.Equal(music, Data(&r, 0));
		Assert.Equal(voice, Data(&r, 1));
		Assert.Equal(new uint[] { 100, 10, 80, 0, 400 }, Meta(&r, 0));
		// The second entry starts at 400, already a multiple of the 16-byte alignment, and has no
		// loop.
		Assert.Equal(new uint[] { 256, 0, 0, 400, 140 }, Meta(&r, 1));
		Module1.DisposeWaveBankReader(&r);
	}

	[Fact]
	public void CompactBankPlacesEntriesByAlignmentAndCountsSamples()
	{
		byte[] a = Bytes(100, 3), b = Bytes(36, 4), c = Bytes(64, 5);
		uint fmt = Format(Pcm, 2, 8000, 4, true);
		WaveBankReader r;
		// Only the first entry carries a format, and the compact bank applies it to every entry.
		Assert.Equal(0, Open(&r, Build("Compact", Compact, 32,
			new Entry { Format = fmt, Data = a }, new Entry { Data = b }, new Entry { Data = c })));
		Assert.Empty(Names(&r));
		Assert.Equal(new[] { a, b, c }, new[] { Data(&r, 0), Data(&r, 1), Data(&r, 2) });
		// Duration from the length: bytes * 8 / (2 channels * 16 bits); no loop region.
		Assert.Equal(new uint[] { 25, 0, 0, 0, 100 }, Meta(&r, 0));
		// With 32-byte alignment the offsets are 0, then 100 rounded up to 128, then 128 + 36 =
		// 164 rounded up to 192. The 36 bytes give 36 * 8 / 32 = 9 samples.
		Assert.Equal(new uint[] { 9, 0, 0, 128, 36 }, Meta(&r, 1));
		Assert.Equal(new uint[] { 16, 0, 0, 192, 64 }, Meta(&r, 2));
		var f = WaveFormat(&r, 2, 9);
		// Entry 2 reports the first entry's format: 8000 Hz at 4 bytes per block gives 32000 bytes
		// per second.
		Assert.Equal(new uint[] { 1, 2, 8000, 32000, 4 }, new[] { f[0], f[1], Dword(f, 2), Dword(f, 4), f[6] });
		Module1.DisposeWaveBankReader(&r);
	}

	[Fact]
	public void WmaAndXmaEntriesGiveTheirFormatsAndSeekTables()
	{
		uint[] seek = { 4096, 8192, 12288 };
		WaveBankReader r;
		Assert.Equal(0, Open(&r, Build("Seek", 0, 4,
			new Entry { Format = Format(Wma, 2, 48000, 1 << 5 | 2), Duration = 3072, Data = Bytes(2560, 6), Seek = seek },
			new Entry { Format = Format(Wma, 1, 44100, 0, true), Duration = 10, Data = Bytes(8, 7) },
			new Entry { Format = Format(Xma, 2, 48000, 0), Duration = 5000, LoopStart = 100, LoopLength = 4000, Data = Bytes(4096, 8), Seek = new uint[] { 6000, 5000 } })));

		// xWMA: tag 0x161, 24000 bytes/s (top bits 1), block align 1280 (low bits 2); 0x162 with the bits flag.
		var wma = WaveFormat(&r, 0, 9);
		Assert.Equal(new uint[] { 0x161, 2, 48000, 24000, 1280, 16, 0 }, new[] { wma[0], wma[1], Dword(wma, 2), Dword(wma, 4), wma[6], wma[7], wma[8] });
		// Only the tag, bytes per second and block align are compared for the 0x162 entry.
		Assert.Equal(new uint[] { 0x162, 12000, 929 }, new[] { WaveFormat(&r, 1, 9)[0], Dword(WaveFormat(&r, 1, 9), 4), WaveFormat(&r, 1, 9)[6] });
		uint* table = null;
		uint count = 0, tag = 0;
		// The seek table comes back with its entry count and the format tag of its entry.
		Assert.Equal(0, Module1.GetSeekTable(&r, 0, &table, &count, &tag));
		Assert.Equal((3u, 0x161u), (count, tag));
		Assert.Equal(seek, new[] { table[0], table[1], table[2] });
		// The pointer is reset first, so the check proves that an entry without a seek table
		// writes null back.
		table = null;
		Assert.Equal(0, Module1.GetSeekTable(&r, 1, &table, &count, &tag));
		Assert.True(table == null && count == 0);

		// XMA2WAVEFORMATEX: cbSize 34, streams, samples, play and loop region, loop count, block count.
		var xma = WaveFormat(&r, 2, 26);
		// The block count of 2 matches the two values in this entry's seek table. The play length
		// equals the entry's duration of 5000 samples.
		Assert.Equal(new uint[] { 0x166, 2, 4, 34, 1, 3, 5000, 0, 5000, 100, 4000, 0x04FF, 2 },
			new[] { xma[0], xma[1], xma[6], xma[8], xma[9], Dword(xma, 10), Dword(xma, 12), Dword(xma, 16), Dword(xma, 18), Dword(xma, 20), Dword(xma, 22), xma[24], xma[25] });
		// An entry with a seek table still reports plain metadata: duration 3072 at offset 0, with
		// 2560 bytes.
		Assert.Equal(new uint[] { 3072, 0, 0, 0, 2560 }, Meta(&r, 0));
		Module1.DisposeWaveBankReader(&r);
	}

	[Fact]
	public void FailuresGiveTheirHResults()
	{
		var pcm = new Entry { Format = Format(Pcm, 1, 8000, 1), Duration = 50, Data = Bytes(50, 9) };
		byte[] good = Build("Bank", 0, 4, pcm);
		WaveBankReader r;
		string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		// Win32 errors come back wrapped as HRESULTs. 0x80070002 means a missing file, and
		// 0x80070003 means its directory, a never-created GUID name, is missing.
		Assert.Equal(unchecked((int)0x80070002), Open(&r, null, Path.GetTempPath() + "/missing.xwb"));
		Module1.DisposeWaveBankReader(&r);
		Assert.Equal(unchecked((int)0x80070003), Open(&r, null, dir + "/missing.xwb"));
		Module1.DisposeWaveBankReader(&r);
		byte[] bad = (byte[])good.Clone();
		bad[0] = (byte)'X';
		// A wrong first signature byte fails with E_FAIL.
		Assert.Equal(E_FAIL, Open(&r, bad));
		Module1.DisposeWaveBankReader(&r);
		// The wave data segment runs past the end of the file.
		Assert.Equal(unchecked((int)0x80070026), Open(&r, good.Take(good.Length - 1).ToArray()));
		Module1.DisposeWaveBankReader(&r);

		Assert.Equal(0, Open(&r, good));
		byte* p = null;
		uint size = 0;
		var m = new uint[5];
		fixed (uint* pm = m)
		{
			// The bank holds a single entry, so index 1 is out of range for every query.
			Assert.Equal(E_FAIL, Module1.GetWaveData(&r, 1, &p, &size));
			Assert.Equal(E_FAIL, Module1.GetWaveMetadata(&r, 1, (WaveBankReader.Metadata*)pm));
			Assert.Equal(E_FAIL, Module1.GetWaveFormat(&r, 1, (tWAVEFORMATEX*)pm, 18));
			// PCM needs the 18 bytes of WAVEFORMATEX.
			Assert.Equal(unchecked((int)0x8007007A), Module1.GetWaveFormat(&r, 0, (tWAVEFORMATEX*)pm, 16));
		}
		Module1.DisposeWaveBankReader(&r);

		// A streaming bank keeps its data in the file.
		Assert.Equal(0, Open(&r, Build("Stream", Streaming, 4, pcm)));
		// A streaming bank refuses GetWaveData, yet its metadata is still returned.
		Assert.Equal(E_FAIL, Module1.GetWaveData(&r, 0, &p, &size));
		Assert.Equal(new uint[] { 50, 0, 0, 0, 50 }, Meta(&r, 0));
		Module1.DisposeWaveBankReader(&r);
	}
}
