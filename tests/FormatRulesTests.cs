/*
 * Checks the low-level helpers that the wave bank and WAV readers call. Each test builds a byte
 * image in a managed array, copies it into a native block and passes raw pointers to Module1.
 * Header, bank data and entry fields are set by writing uints at fixed byte offsets, so each
 * expected value can be traced from the words written. Tag, Words, Riff, Chunk and Concat build
 * those images in machine byte order.
 */
using System;
using System.IO;
using Xunit;

/// <summary>The rules that the wave bank and WAV readers rest on, and the arena's aligned blocks.</summary>
public unsafe class FormatRulesTests
{
	/// <summary>
	/// Packs four ASCII letters into a uint with BitConverter, so writing it back out restores the
	/// letters in order on a little-endian machine.
	/// </summary>
	static uint Tag(string s) => BitConverter.ToUInt32(System.Text.Encoding.ASCII.GetBytes(s), 0);

	/// <summary>
	/// The readers take native pointers, so the bytes are copied into a block from Module1.@new
	/// instead of being pinned.
	/// </summary>
	static byte* Native(byte[] data)
	{
		byte* p = (byte*)Module1.@new((uint)data.Length);
		for (int i = 0; i < data.Length; i++)
			p[i] = data[i];
		return p;
	}

	/// <summary>
	/// Lays the words out back to back, four bytes each; BlockCopy counts in bytes, hence
	/// words.Length * 4.
	/// </summary>
	static byte[] Words(params uint[] words)
	{
		var bytes = new byte[words.Length * 4];
		Buffer.BlockCopy(words, 0, bytes, 0, bytes.Length);
		return bytes;
	}

	[Fact]
	public void AlignedBlocksLieBelow2GbAndLargeOnesKeepTheirRawAddress()
	{
		byte* small = (byte*)Module1.AllocateAligned(100u, 1u, true);
		byte* large = (byte*)Module1.AllocateAligned(128u, 44u, true);
		Assert.True((ulong)small < 0x80000000ul && (ulong)large < 0x80000000ul);
		Assert.Equal(0ul, (ulong)large & 31ul);
		// The int just below the block holds the raw allocation address; a gap of 4 to 35 bytes
		// allows that word plus up to 31 bytes of padding.
		uint gap = (uint)large - (uint)((int*)large)[-1];
		Assert.InRange(gap, 4u, 35u);
		// Writing the last of the 128 * 44 = 5632 bytes shows that the whole requested size is
		// usable.
		large[128 * 44 - 1] = 1;
		Module1.FreeAligned(large, 128u, 44u);
		Module1.FreeAligned(small, 100u, 1u);
		Assert.True(Module1.AllocateAligned(0u, 32u, true) == null);
	}

	[Fact]
	public void MiniWaveFormatFields()
	{
		// As these cases use it, the low two bits pick the format (0 PCM, 1 XMA, 2 ADPCM) and bit
		// 31 makes PCM 16-bit. The bits from 2 hold the channel count and the bits from 23 hold
		// the ADPCM block field.
		uint pcm8 = 0u, pcm16 = 0x80000000u, xma = 1u, adpcm = 2u | (2u << 2) | (14u << 23);
		Assert.Equal(8, Module1.GetBitsPerSample((WaveBankFormat.MINIWAVEFORMAT*)&pcm8));
		Assert.Equal(16, Module1.GetBitsPerSample((WaveBankFormat.MINIWAVEFORMAT*)&pcm16));
		Assert.Equal(16, Module1.GetBitsPerSample((WaveBankFormat.MINIWAVEFORMAT*)&xma));
		Assert.Equal(4, Module1.GetBitsPerSample((WaveBankFormat.MINIWAVEFORMAT*)&adpcm));
		// With two channels and block field 14, a block still holds 60 samples, the same as in the
		// one-channel case below.
		Assert.Equal(60u, Module1.GetAdpcmSamplesPerBlock((WaveBankFormat.MINIWAVEFORMAT*)&adpcm));
	}

	[Fact]
	public void CompactLayoutSampleCountsAndSeekTable()
	{
		byte* header = Native(new byte[52]);
		byte* data = Native(new byte[96]);
		*(uint*)(data + 4) = 2u;
		*(uint*)(data + 80) = 2048u;
		*(uint*)(header + 48) = 20000u;
		// The bank data holds an entry count of 2 at offset 4 and an alignment of 2048 at offset
		// 80, and the header holds 20000 at offset 48. Each compact entry keeps an offset in
		// 2048-byte units in its low 21 bits and a byte deviation above them.
		uint* entries = stackalloc uint[] { 3u | (100u << 21), 5u | (8u << 21) };
		uint offset, length;
		Module1.ComputePacketLayout((WaveBankFormat.ENTRYCOMPACT*)entries, &offset, &length, 0u, (WaveBankFormat.HEADER*)header, (WaveBankFormat.BANKDATA*)data, (WaveBankFormat.ENTRYCOMPACT*)entries);
		// Entry 0 starts at 3 * 2048 = 6144 and runs to the next entry's start, 5 * 2048 = 10240,
		// less its own deviation: 10240 - 6144 - 100 = 3996.
		Assert.Equal((6144u, 3996u), (offset, length));
		Module1.ComputePacketLayout((WaveBankFormat.ENTRYCOMPACT*)(entries + 1), &offset, &length, 1u, (WaveBankFormat.HEADER*)header, (WaveBankFormat.BANKDATA*)data, (WaveBankFormat.ENTRYCOMPACT*)entries);
		// The last entry has no successor, so it runs to the 20000 at header offset 48, less its
		// deviation of 8.
		Assert.Equal((10240u, 20000u - 8u - 10240u), (offset, length));

		uint* seek = stackalloc uint[] { 3u, 10u, 20u, 8000u };
		*(uint*)(data + 84) = 0x80000000u | (2u << 2);
		// 4000 bytes of 16-bit stereo, at 4 bytes per frame, is 1000 samples.
		Assert.Equal(1000u, Module1.ComputeSampleCount(4000u, (WaveBankFormat.BANKDATA*)data, null));
		*(uint*)(data + 84) = 1u | (2u << 2);
		// XMA takes the last of the three values after the table's leading count, and yields 0
		// without a table.
		Assert.Equal(8000u, Module1.ComputeSampleCount(0u, (WaveBankFormat.BANKDATA*)data, seek));
		Assert.Equal(0u, Module1.ComputeSampleCount(0u, (WaveBankFormat.BANKDATA*)data, null));
		// ADPCM, one channel, block field 14: 36-byte blocks of 60 samples, and 28 bytes left over.
		*(uint*)(data + 84) = 2u | (1u << 2) | (14u << 23);
		Assert.Equal(164u, Module1.ComputeSampleCount(100u, (WaveBankFormat.BANKDATA*)data, null));
		*(uint*)(data + 84) = 3u | (2u << 2);
		// Format 3 also reads the last seek value but divides it by 2 channels * 2 bytes: 8000 / 4
		// = 2000.
		Assert.Equal(2000u, Module1.ComputeSampleCount(0u, (WaveBankFormat.BANKDATA*)data, seek));

		// Two entries: offsets 0 and all ones (no data), then the first entry's table.
		byte* table = Native(Words(0u, 0xFFFFFFFFu, 2u, 5u, 9u));
		*(uint*)(header + 32) = 20u;
		// Offsets count from the end of the two offset words, so entry 0's table starts 8 bytes
		// in. The 20 at header offset 32 is the table's size in bytes.
		Assert.True(table + 8 == (byte*)Module1.GetSeekTableEntry(0u, table, (WaveBankFormat.HEADER*)header, (WaveBankFormat.BANKDATA*)data));
		// An all-ones offset and an index at or beyond the count of 2 both give null.
		Assert.True(Module1.GetSeekTableEntry(1u, table, (WaveBankFormat.HEADER*)header, (WaveBankFormat.BANKDATA*)data) == null);
		Assert.True(Module1.GetSeekTableEntry(2u, table, (WaveBankFormat.HEADER*)header, (WaveBankFormat.BANKDATA*)data) == null);
		*(uint*)(header + 32) = 4u;
		// A size of 4 does not cover the two offset words, so nothing is returned.
		Assert.True(Module1.GetSeekTableEntry(0u, table, (WaveBankFormat.HEADER*)header, (WaveBankFormat.BANKDATA*)data) == null);
	}

	[Fact]
	public void HresultsAndByteOrder()
	{
		// A Win32 code gets the failure bit and Win32 facility, 0 stays 0, and a value that is
		// already a failure HRESULT passes through.
		Assert.Equal(unchecked((int)0x80070005), Module1.HRESULT_FROM_WIN32(5u));
		Assert.Equal(0, Module1.HRESULT_FROM_WIN32(0u));
		Assert.Equal(unchecked((int)0x80004005), Module1.HRESULT_FROM_WIN32(0x80004005u));
		sbyte* ab = stackalloc sbyte[] { 97, 98, 99 };
		sbyte* high = stackalloc sbyte[] { -1 };
		Assert.Equal(-1, Module1.CompareBytes(ab, 2u, ab, 3u));
		Assert.Equal(0, Module1.CompareBytes(ab, 3u, ab, 3u));
		// Bytes compare unsigned, so 0xFF sorts above 'a', and the first differing byte decides
		// before length does.
		Assert.Equal(1, Module1.CompareBytes(high, 1u, ab, 3u));
	}

	/// <summary>
	/// The RIFF size counts the WAVE tag plus every chunk's header and payload, with no padding.
	/// </summary>
	static byte[] Riff(params byte[][] chunks)
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		int size = 4;
		foreach (var c in chunks)
			size += c.Length;
		w.Write(Tag("RIFF")); w.Write(size); w.Write(Tag("WAVE"));
		foreach (var c in chunks)
			w.Write(c);
		return ms.ToArray();
	}

	static byte[] Chunk(string tag, byte[] payload) => Words(Tag(tag), (uint)payload.Length).Concat(payload);

	[Fact]
	public void WaveLoopsAndChunkData()
	{
		uint start, length;
		// wsmp: 20-byte header with one loop, type 1, start 100, length 50.
		byte[] wsmp = Riff(Chunk("wsmp", Words(20u, 0u, 0u, 0u, 1u, 16u, 1u, 100u, 50u)));
		Assert.Equal(0, Module1.FindWaveLoop(Native(wsmp), (uint)wsmp.Length, &start, &length));
		Assert.Equal((100u, 50u), (start, length));
		// smpl: 36-byte header, one forward loop from sample 10 to sample 29 inclusive.
		byte[] smpl = Riff(Chunk("smpl", Words(0, 0, 0, 0, 0, 0, 0, 1u, 0, 7u, 0u, 10u, 29u, 0, 0)));
		// The smpl end sample is inclusive: 29 - 10 + 1 = 20.
		Assert.Equal(0, Module1.FindWaveLoop(Native(smpl), (uint)smpl.Length, &start, &length));
		Assert.Equal((10u, 20u), (start, length));
		// A chunk whose size runs past the end of the buffer.
		byte[] cut = Riff(Words(Tag("smpl"), 400u, 0u, 0u));
		Assert.Equal(unchecked((int)0x80070026), Module1.FindWaveLoop(Native(cut), (uint)cut.Length, &start, &length));
		Assert.Equal(unchecked((int)0x80004005), Module1.FindWaveLoop(Native(new byte[16]), 16u, &start, &length));

		byte[] dpds = Riff(Chunk("fmt ", new byte[18]), Chunk("dpds", Words(7u, 9u)));
		// After an 18-byte fmt, the next chunk starts off the 8-byte grid.
		byte* wave = Native(dpds);
		// The scan steps by 8 plus each chunk's size from after the 12-byte RIFF header, so dpds
		// lies at 12 + 8 + 18 = 38.
		Assert.True(Module1.FindRiffChunk(wave + 12, (uint)dpds.Length - 12u, Tag("dpds")) == wave + 38);
		uint* words = null;
		uint count;
		Assert.Equal(0, Module1.FindWaveData(Native(dpds), (uint)dpds.Length, Tag("dpds"), &words, &count));
		// The count is in uints, so the 8-byte payload gives 2.
		Assert.Equal((2u, 7u, 9u), (count, words[0], words[1]));
		Assert.Equal(0, Module1.FindWaveData(Native(dpds), (uint)dpds.Length, Tag("seek"), &words, &count));
		// A missing chunk is not an error; both outputs are cleared instead.
		Assert.True(words == null && count == 0u);
		Assert.Equal(unchecked((int)0x80070026), Module1.FindWaveData(Native(cut), (uint)cut.Length, Tag("smpl"), &words, &count));
	}
}

static class ByteArrays
{
	internal static byte[] Concat(this byte[] a, byte[] b)
	{
		var r = new byte[a.Length + b.Length];
		a.CopyTo(r, 0);
		b.CopyTo(r, a.Length);
		return r;
	}
}
