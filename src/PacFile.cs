using System;
using System.IO;
using System.Runtime.InteropServices;
using DirectX;

/// <summary>
/// pacfile (56 bytes): the sample list (std::list&lt;SampleEntry&gt;) at +0, the file's bytes
/// (unique_ptr&lt;uint8_t[]&gt;) at +8, their count at +12, the WaveBankReader at +16 (null when
/// the PAC has no bank), the wave bank's offset in the file at +52.
/// SampleEntry (24 bytes): format tag (ushort) +0, channels (ushort) +2, sample rate +4, duration
/// in samples +8, loop start +12, loop length +16, source +20: the bank entry's index, or the
/// RIFF sound's offset in the file with the top bit set.
/// </summary>
internal unsafe partial class Module1
{
	internal static pacfile* InitPacFile(pacfile* e)
	{
		InitSampleList((std.SampleList*)e);
		InitSampleData((std.UniqueBytes*)((nint)e + 8));
		*(int*)((nint)e + 12) = 0;
		*(int*)((nint)e + 16) = 0;
		*(int*)((nint)e + 52) = 0;
		return e;
	}

	/// <summary>
	/// Reads the whole file, then walks it. The wave bank, from its 'WBND' signature to the end of
	/// its last segment, is opened through a temporary .xwb file and gives one entry per bank
	/// entry; each RIFF sound whose 'fmt ' chunk is followed by a known chunk gives one more. A file
	/// that cannot be read gives the HRESULT of its error, one with no sound
	/// HRESULT_FROM_WIN32(ERROR_BAD_FORMAT).
	/// </summary>
	internal static int LoadPacFile(pacfile* e, char* fileName)
	{
		int hr = ReadPacData(e, fileName);
		if (hr < 0)
		{
			return hr;
		}
		byte* data = GetSampleBuffer((std.UniqueBytes*)((nint)e + 8));
		uint size = (uint)(*(int*)((nint)e + 12));
		uint pos = 0u;
		while (pos + 52u <= size)
		{
			uint tag = *(uint*)((nint)data + (int)pos);
			if (tag == 1145979479u && *(int*)((nint)e + 16) == 0)
			{
				uint bankSize = 0u;
				for (int i = 0; i < 5; i++)
				{
					uint* segment = (uint*)((nint)data + (int)pos + 12 + i * 8);
					if (segment[0] + segment[1] > bankSize)
					{
						bankSize = segment[0] + segment[1];
					}
				}
				if (bankSize > size - pos)
				{
					bankSize = size - pos;
				}
				*(int*)((nint)e + 52) = (int)pos;
				hr = OpenPacBank(e, (byte*)((nint)data + (int)pos), bankSize);
				if (hr < 0)
				{
					return hr;
				}
				pos += bankSize;
				continue;
			}
			if (tag == 1179011410u)
			{
				uint riffSize = *(uint*)((nint)data + (int)pos + 4) + 8u;
				if (riffSize <= size - pos && AddRiffSound(e, (byte*)((nint)data + (int)pos), riffSize, pos))
				{
					pos += riffSize;
					continue;
				}
			}
			pos++;
		}
		if (GetSampleCount((std.SampleList*)e) == 0u)
		{
			return HRESULT_FROM_WIN32(11u);
		}
		return 0;
	}

	internal static int ReadPacData(pacfile* e, char* fileName)
	{
		void* file = CreateFileW(fileName, 2147483648u, 1u, null, 3u, 128u, null);
		if (file == (void*)(-1))
		{
			return HRESULT_FROM_WIN32(GetLastError());
		}
		// FILE_STANDARD_INFO: the end of file is the 64-bit value at +8.
		long* info = stackalloc long[3];
		byte* overlapped = stackalloc byte[20];
		uint read = 0u;
		int ok = GetFileInformationByHandleEx(file, _FILE_INFO_BY_HANDLE_CLASS.FileStandardInfo, info, 24u);
		if (ok != 0)
		{
			uint size = (uint)info[1];
			byte* data = (byte*)@new(size);
			if (data == null)
			{
				CloseHandle(file);
				return -2147024882;
			}
			ResetBufferPointer((std.UniqueBytes*)((nint)e + 8), data);
			*(int*)((nint)e + 12) = (int)size;
			ok = ReadFile(file, data, size, &read, (_OVERLAPPED*)overlapped);
			if (ok == 0 && GetLastError() == 997u)
			{
				ok = GetOverlappedResult(file, (_OVERLAPPED*)overlapped, &read, 1);
			}
			if (ok != 0 && read != size)
			{
				ok = 0;
			}
		}
		uint error = GetLastError();
		CloseHandle(file);
		return (ok == 0) ? HRESULT_FROM_WIN32((error != 0u) ? error : 38u) : 0;
	}

	/// <summary>
	/// WaveBankReader opens banks by file name, so the bank's bytes go to a temporary .xwb file,
	/// which is removed once the bank is open.
	/// </summary>
	internal static int OpenPacBank(pacfile* e, byte* bank, uint size)
	{
		WaveBankReader* reader = (WaveBankReader*)((nint)e + 16);
		string path = Path.Combine(Path.GetTempPath(), "pac" + Guid.NewGuid().ToString("N") + ".xwb");
		IntPtr name = Marshal.StringToHGlobalAnsi(path);
		int hr = SaveBytes((sbyte*)(void*)name, bank, size);
		if (hr >= 0)
		{
			CreateWaveBankReader(reader);
			fixed (char* wideName = path)
			{
				hr = OpenWaveBank(reader, wideName);
			}
			@remove((sbyte*)(void*)name);
		}
		Marshal.FreeHGlobal(name);
		byte* format = stackalloc byte[64];
		WaveBankReader.Metadata metadata;
		uint count = (uint)(*(int*)((nint)(*(int*)reader) + 85));
		for (uint i = 0u; hr >= 0 && i < count; i++)
		{
			hr = GetWaveFormat(reader, i, (tWAVEFORMATEX*)format, 64u);
			if (hr >= 0)
			{
				hr = GetWaveMetadata(reader, i, &metadata);
			}
			if (hr >= 0)
			{
				SampleEntry* entry = AddSampleEntry(e);
				*(int*)entry = *(int*)format;
				*(int*)((nint)entry + 4) = *(int*)((nint)format + 4);
				memmove((void*)((nint)entry + 8), &metadata, 12u);
				*(int*)((nint)entry + 20) = (int)i;
			}
		}
		return hr;
	}

	/// <summary>
	/// A RIFF WAVE (or XWMA) sound counts when FindRiffTag finds the chunk after its 'fmt ' one in
	/// the 32 bytes that end with that chunk's size. Its duration comes from the data's length, or
	/// from the last entry of its seek table for XMA2 ('seek') and xWMA ('dpds'), by the rules of
	/// ComputeSampleCount.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AddRiffSound(pacfile* e, byte* riff, uint size, uint offset)
	{
		uint form = *(uint*)((nint)riff + 8);
		if (form != 1163280727u && form != 1095587672u)
		{
			return false;
		}
		byte* fmt = (byte*)FindRiffChunk((byte*)((nint)riff + 12), size - 12u, 544501094u);
		if (fmt == null)
		{
			return false;
		}
		sbyte* next = (sbyte*)((nint)fmt + (int)(*(uint*)((nint)fmt + 4)) - 16);
		uint tag = FindRiffTag(e, next);
		if (tag == 0u)
		{
			return false;
		}
		uint dataSize;
		if (tag == 1635017060u)
		{
			dataSize = GetNextChunkSize(e, next);
		}
		else
		{
			byte* data = (byte*)FindRiffChunk((byte*)((nint)riff + 12), size - 12u, 1635017060u);
			dataSize = (data == null) ? 0u : (*(uint*)((nint)data + 4));
		}
		ushort formatTag = *(ushort*)((nint)fmt + 8);
		uint channels = *(ushort*)((nint)fmt + 10);
		uint rate = *(uint*)((nint)fmt + 12);
		uint avgBytesPerSec = *(uint*)((nint)fmt + 16);
		uint duration = (avgBytesPerSec == 0u) ? 0u : ((uint)((ulong)dataSize * rate / avgBytesPerSec));
		if (formatTag == 358 || formatTag == 353 || formatTag == 354)
		{
			uint* seek = null;
			uint seekCount = 0u;
			FindWaveData(riff, size, (formatTag == 358) ? 1801807219u : 1935962212u, &seek, &seekCount);
			if (seekCount != 0u)
			{
				duration = (formatTag == 358) ? seek[seekCount - 1] : (seek[seekCount - 1] / (channels << 1));
			}
		}
		uint loopStart = 0u;
		uint loopLength = 0u;
		FindWaveLoop(riff, size, &loopStart, &loopLength);
		SampleEntry* entry = AddSampleEntry(e);
		*(ushort*)entry = formatTag;
		*(ushort*)((nint)entry + 2) = (ushort)channels;
		*(int*)((nint)entry + 4) = (int)rate;
		*(int*)((nint)entry + 8) = (int)duration;
		*(int*)((nint)entry + 12) = (int)loopStart;
		*(int*)((nint)entry + 16) = (int)loopLength;
		*(int*)((nint)entry + 20) = (int)(offset | 2147483648u);
		return true;
	}

	/// <summary>
	/// Links a new node at the end of the sample list and returns its value.
	/// </summary>
	internal static SampleEntry* AddSampleEntry(pacfile* e)
	{
		std.SampleNode* head = (std.SampleNode*)(*(int*)e);
		std.SampleNode* last = (std.SampleNode*)(*(int*)GetSampleNodePrev(head));
		std.SampleNode* node = CreateSampleNode((std.SampleListData*)e, head, last);
		*(int*)GetSampleNodePrev(head) = (int)node;
		*(int*)GetSampleNodeNext(last) = (int)node;
		(*GetSampleListSizeRef((std.SampleListData*)e))++;
		return GetSampleNodeValue(node);
	}

	/// <summary>
	/// Writes one sound as a RIFF file: a RIFF sound as stored; a bank entry as its format, its seek
	/// table ('seek' for XMA2, 'dpds' for xWMA, whose form is then XWMA) and its data. 0 on
	/// success, a failing HRESULT otherwise.
	/// </summary>
	internal static int ExportSample(pacfile* e, SampleEntry* entry, sbyte* fileName)
	{
		uint source = (uint)(*(int*)((nint)entry + 20));
		if ((source & 2147483648u) != 0u)
		{
			byte* riff = (byte*)((nint)GetSampleBuffer((std.UniqueBytes*)((nint)e + 8)) + (int)(source & 2147483647u));
			return SaveBytes(fileName, riff, *(uint*)((nint)riff + 4) + 8u);
		}
		WaveBankReader* reader = (WaveBankReader*)((nint)e + 16);
		byte* format = stackalloc byte[64];
		byte* data = null;
		uint dataSize = 0u;
		uint* seek = null;
		uint seekCount = 0u;
		uint tag = 0u;
		int hr = GetWaveFormat(reader, source, (tWAVEFORMATEX*)format, 64u);
		if (hr >= 0)
		{
			hr = GetWaveData(reader, source, &data, &dataSize);
		}
		if (hr >= 0)
		{
			hr = GetSeekTable(reader, source, &seek, &seekCount, &tag);
		}
		if (hr < 0)
		{
			return hr;
		}
		uint fmtSize = 18u + *(ushort*)((nint)format + 16);
		uint seekSize = (seekCount == 0u) ? 0u : (seekCount * 4u + 8u);
		uint size = 28u + fmtSize + seekSize + dataSize;
		uint* wav = (uint*)@new(size);
		wav[0] = 1179011410u;
		wav[1] = size - 8u;
		wav[2] = (tag == 353u || tag == 354u) ? 1095587672u : 1163280727u;
		wav[3] = 544501094u;
		wav[4] = fmtSize;
		memmove((void*)((nint)wav + 20), format, fmtSize);
		uint* chunk = (uint*)((nint)wav + 20 + (int)fmtSize);
		if (seekSize != 0u)
		{
			chunk[0] = (tag == 358u) ? 1801807219u : 1935962212u;
			chunk[1] = seekCount * 4u;
			memmove(chunk + 2, seek, seekCount * 4u);
			chunk = (uint*)((nint)chunk + (int)seekSize);
		}
		chunk[0] = 1635017060u;
		chunk[1] = dataSize;
		memmove(chunk + 2, data, dataSize);
		hr = SaveBytes(fileName, (byte*)wav, size);
		delete(wav);
		return hr;
	}

	/// <summary>
	/// Writes size bytes to a new file with the C runtime's FILE calls (out, trunc and binary, shared).
	/// E_FAIL when the file cannot be opened or written whole.
	/// </summary>
	internal static int SaveBytes(sbyte* fileName, byte* data, uint size)
	{
		_iobuf* file = _Fiopen(fileName, 50, 64);
		if (file == null)
		{
			return -2147467259;
		}
		uint written = fwrite(data, 1u, size, file);
		if (fclose(file) != 0 || written != size)
		{
			return -2147467259;
		}
		return 0;
	}

	/// <summary>
	/// The name the bank gives a bank entry, or null for a RIFF sound or an entry without one.
	/// </summary>
	internal static std.StringBlock* FindSampleName(pacfile* e, SampleEntry* entry)
	{
		int impl = *(int*)((nint)e + 16);
		uint source = (uint)(*(int*)((nint)entry + 20));
		if (impl == 0 || (source & 2147483648u) != 0u)
		{
			return null;
		}
		std.NameTree* names = (std.NameTree*)(nint)(impl + 180);
		std.MapIterator it;
		std.MapIterator end;
		*(int*)&it = *(int*)GetMapLeftmost(names);
		GetMapEnd(names, &end);
		for (; MapIteratorNotEqual(&it, &end); AdvanceMapIterator(&it))
		{
			if (*(uint*)((nint)GetMapIteratorValue(&it) + 24) == source)
			{
				return (std.StringBlock*)GetMapIteratorValue(&it);
			}
		}
		return null;
	}

	/// <summary>
	/// Frees what the PAC holds: the bank reader, the file's bytes and the sample list.
	/// </summary>
	internal static void FreePacFile(pacfile* e)
	{
		DisposeWaveBankReader((WaveBankReader*)((nint)e + 16));
		FreeSampleBuffer((std.UniqueBytes*)((nint)e + 8));
		DestroySampleList((std.SampleList*)e);
	}
}
