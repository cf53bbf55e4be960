using System.IO;
using System.Linq;
using System.Text;

/// Writes the bytes of small XACT wave banks (little-endian, header version 44): header, bank data,
/// entry metadata, then seek tables and entry names when an entry has them, then the wave data.
internal static class TestBanks
{
	internal const uint Streaming = 1u, Compact = 0x20000u;
	internal const uint Pcm = 0u, Xma = 1u, Adpcm = 2u, Wma = 3u;

	internal sealed class Entry
	{
		internal uint Format, Duration, LoopStart, LoopLength;
		internal byte[] Data = new byte[0];
		internal string Name;   // entry names are written when any entry has one
		internal uint[] Seek;   // seek tables are written when any entry has one
	}

	/// A MINIWAVEFORMAT: tag, channels, rate, block align field, bits flag.
	internal static uint Format(uint tag, uint channels, uint rate, uint blockAlign, bool bits = false)
		=> tag | channels << 2 | rate << 5 | blockAlign << 23 | (bits ? 0x80000000u : 0u);

	/// A bank named bankName. flags may add Streaming and Compact (the names and seek-table flags
	/// follow the entries). Each entry's data starts at a multiple of alignment in the wave data;
	/// a compact bank uses the first entry's format for all and stores offsets in alignment units.
	internal static byte[] Build(string bankName, uint flags, uint alignment, params Entry[] entries)
	{
		bool compact = (flags & Compact) != 0;
		bool names = entries.Any(x => x.Name != null), seek = entries.Any(x => x.Seek != null);
		flags |= (names ? 0x10000u : 0u) | (seek ? 0x80000u : 0u);
		uint count = (uint)entries.Length, elementSize = compact ? 4u : 24u;

		var offsets = new uint[count];
		uint waveLength = 0;
		for (int i = 0; i < count; i++)
		{
			offsets[i] = (waveLength + alignment - 1) / alignment * alignment;
			waveLength = offsets[i] + (uint)entries[i].Data.Length;
		}

		var meta = new BinaryWriter(new MemoryStream());
		for (int i = 0; i < count; i++)
		{
			var x = entries[i];
			if (compact)
			{
				uint next = i + 1 < count ? offsets[i + 1] : waveLength;
				meta.Write(offsets[i] / alignment | (next - offsets[i] - (uint)x.Data.Length) << 21);
				continue;
			}
			foreach (uint v in new[] { x.Duration << 4, x.Format, offsets[i], (uint)x.Data.Length, x.LoopStart, x.LoopLength })
				meta.Write(v);
		}

		var seeks = new BinaryWriter(new MemoryStream());
		if (seek)
		{
			uint at = 0;
			foreach (var x in entries)
			{
				seeks.Write(x.Seek == null ? 0xFFFFFFFFu : at);
				at += x.Seek == null ? 0u : 4u * (uint)(x.Seek.Length + 1);
			}
			foreach (var x in entries.Where(x => x.Seek != null))
			{
				seeks.Write((uint)x.Seek.Length);
				foreach (uint v in x.Seek)
					seeks.Write(v);
			}
		}

		var nameBytes = new byte[names ? 64 * count : 0];
		for (int i = 0; names && i < count; i++)
			Encoding.ASCII.GetBytes(entries[i].Name ?? "").CopyTo(nameBytes, 64 * i);

		byte[] metaBytes = ((MemoryStream)meta.BaseStream).ToArray(), seekBytes = ((MemoryStream)seeks.BaseStream).ToArray();
		uint metaAt = 52 + 96, seekAt = metaAt + (uint)metaBytes.Length, namesAt = seekAt + (uint)seekBytes.Length;
		uint waveAt = (namesAt + (uint)nameBytes.Length + alignment - 1) / alignment * alignment;

		var w = new BinaryWriter(new MemoryStream());
		w.Write(Encoding.ASCII.GetBytes("WBND"));
		w.Write(46u);
		w.Write(44u);
		foreach (uint v in new[] { 52u, 96u, metaAt, (uint)metaBytes.Length, seekAt, (uint)seekBytes.Length,
			namesAt, (uint)nameBytes.Length, waveAt, waveLength })
			w.Write(v);
		w.Write(flags);
		w.Write(count);
		var name = new byte[64];
		Encoding.ASCII.GetBytes(bankName).CopyTo(name, 0);
		w.Write(name);
		w.Write(elementSize);
		w.Write(names ? 64u : 0u);
		w.Write(alignment);
		w.Write(compact ? entries[0].Format : 0u);
		w.Write(0uL);
		w.Write(metaBytes);
		w.Write(seekBytes);
		w.Write(nameBytes);
		w.Write(new byte[waveAt - w.BaseStream.Position]);
		for (int i = 0; i < count; i++)
		{
			w.Write(new byte[waveAt + offsets[i] - w.BaseStream.Position]);
			w.Write(entries[i].Data);
		}
		return ((MemoryStream)w.BaseStream).ToArray();
	}
}
