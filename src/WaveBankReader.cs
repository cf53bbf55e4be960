using DirectX;

internal unsafe partial class Module1
{
	/// <summary>
	/// xWMA block aligns, picked by the low 5 bits of a MINIWAVEFORMAT's block align field.
	/// </summary>
	internal static readonly uint[] WmaBlockAlign = new uint[17]
	{
		929u, 1487u, 1280u, 2230u, 8917u, 8192u, 4459u, 5945u, 2304u, 1536u, 1485u, 1008u, 2731u,
		4096u, 6827u, 5462u, 1280u
	};

	/// <summary>
	/// xWMA bytes per second, picked by the top 3 bits of the block align field.
	/// </summary>
	internal static readonly uint[] WmaAvgBytesPerSec = new uint[7] { 12000u, 24000u, 4000u, 6000u, 8000u, 20000u, 2500u };

	/// <summary>
	/// The seven MS ADPCM coefficient pairs that ADPCMWAVEFORMAT carries.
	/// </summary>
	internal static readonly short[] AdpcmCoefficients = new short[14] { 256, 0, 512, -256, 0, 0, 192, 64, 240, 0, 460, -208, 392, -232 };

	/// <summary>
	/// XMA2 channel masks by channel count: mono, stereo, 2.1, quad, 4.1, 5.1, 6.1.
	/// </summary>
	internal static readonly uint[] XmaChannelMask = new uint[8] { 0u, 4u, 3u, 11u, 51u, 59u, 63u, 319u };

	/// <summary>
	/// Builds the 200-byte reader: no file or event handle, an OVERLAPPED, header and bank data of
	/// zeros, not prepared, an empty names map (its head node allocated by InitMap) and no entry,
	/// seek or wave data buffers.
	/// </summary>
	internal static WaveBankReader.Impl* InitImpl(WaveBankReader.Impl* e)
	{
		InitHandle((std.ScopedHandle*)e, null);
		InitHandle((std.ScopedHandle*)((nint)e + 4), null);
		for (int i = 8; i < 180; i++)
		{
			*(byte*)((nint)e + i) = 0;
		}
		InitMap((std.NameMap*)((nint)e + 180));
		*(int*)((nint)e + 188) = 0;
		*(int*)((nint)e + 192) = 0;
		*(int*)((nint)e + 196) = 0;
		return e;
	}

	/// <summary>
	/// Tears the reader down in reverse member order: wave data, seek data, entries, the names map
	/// (every node, its key string, then the head), the event and the file handle. The map's nodes
	/// are freed without recursion: a node with a left child is rotated right until the node at
	/// hand has none, then it is freed and its right child taken next.
	/// </summary>
	internal static void FreeImpl(WaveBankReader.Impl* e)
	{
		ResetBuffer((std.UniqueBytes*)((nint)e + 196), null);
		ResetBuffer((std.UniqueBytes*)((nint)e + 192), null);
		ResetBuffer((std.UniqueBytes*)((nint)e + 188), null);
		std.NameTree* names = (std.NameTree*)((nint)e + 180);
		std.MapNode* node = (std.MapNode*)(*(int*)GetMapRoot(names));
		while (*GetMapNodeIsNil(node) == 0)
		{
			std.MapNode* left = (std.MapNode*)(*(int*)GetMapNodeLeft(node));
			if (*GetMapNodeIsNil(left) == 0)
			{
				*(int*)GetMapNodeLeft(node) = *(int*)GetMapNodeRight(left);
				*(int*)GetMapNodeRight(left) = (int)node;
				node = left;
			}
			else
			{
				std.MapNode* right = (std.MapNode*)(*(int*)GetMapNodeRight(node));
				TidyString(GetMapKey(names, node), true, 0u);
				FreeMapNode((std.MapStorage*)names, node);
				node = right;
			}
		}
		FreeMapHead((std.MapStorage*)names);
		CloseOwnedHandle((std.ScopedHandle*)((nint)e + 4));
		CloseOwnedHandle((std.ScopedHandle*)e);
	}

	/// <summary>
	/// Reads length bytes at a file offset through the reader's OVERLAPPED (+8) and event (+4):
	/// the read is started, its event waited for and its result taken. A failing call gives
	/// HRESULT_FROM_WIN32 of its error (ERROR_IO_PENDING 997 only means the read goes on); a read
	/// that ends early gives E_FAIL.
	/// </summary>
	internal static int ReadWaveBankSegment(WaveBankReader.Impl* e, void* hFile, void* buffer, uint offset, uint length)
	{
		_OVERLAPPED* overlapped = (_OVERLAPPED*)((nint)e + 8);
		*(int*)overlapped = 0;
		*(int*)((nint)overlapped + 4) = 0;
		*(int*)((nint)overlapped + 8) = (int)offset;
		*(int*)((nint)overlapped + 12) = 0;
		*(int*)((nint)overlapped + 16) = *(int*)((nint)e + 4);
		if (ReadFile(hFile, buffer, length, null, overlapped) == 0)
		{
			uint lastError = GetLastError();
			if (lastError != 997u)
			{
				return HRESULT_FROM_WIN32(lastError);
			}
		}
		if (WaitForSingleObjectEx((void*)(*(int*)((nint)e + 4)), uint.MaxValue, 0) != 0)
		{
			return HRESULT_FROM_WIN32(GetLastError());
		}
		uint transferred = 0;
		if (GetOverlappedResult(hFile, overlapped, &transferred, 0) == 0)
		{
			return HRESULT_FROM_WIN32(GetLastError());
		}
		if (transferred != length)
		{
			return -2147467259;
		}
		return 0;
	}

	/// <summary>
	/// Opens a wave bank file. The header must carry 'WBND', content version 46 and header version
	/// 44, and every segment it lists must lie inside the file (else ERROR_HANDLE_EOF). The entry
	/// element size must be 24 (4 for a compact bank) and the metadata segment exactly count
	/// elements. Seek tables and names are read when the bank flags say so; each name's element is
	/// copied through CopyName, at most 63 bytes so that a name filling its element is cut rather
	/// than refused, and entered as names[name] = index. A streaming bank keeps the file open as
	/// m_async and reads no wave data; any other bank reads its wave data segment into memory.
	/// The reader is prepared once that is done. Each failing step returns its HRESULT.
	/// </summary>
	internal static int OpenImpl(WaveBankReader.Impl* e, char* szFileName)
	{
		*(byte*)((nint)e + 28) = 0;
		// CREATE_EVENT_MANUAL_RESET, with EVENT_MODIFY_STATE | SYNCHRONIZE access.
		void* evt = CreateEventExW(null, null, 1u, 1048578u);
		if (evt == null)
		{
			return HRESULT_FROM_WIN32(GetLastError());
		}
		ResetHandle((std.ScopedHandle*)((nint)e + 4), evt);
		// GENERIC_READ, FILE_SHARE_READ, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL |
		// FILE_FLAG_OVERLAPPED | FILE_FLAG_SEQUENTIAL_SCAN.
		void* file = CreateFileW(szFileName, 2147483648u, 1u, null, 3u, 1207959680u, null);
		if ((nint)file == -1)
		{
			return HRESULT_FROM_WIN32(GetLastError());
		}
		std.ScopedHandle hFile;
		InitHandle(&hFile, file);
		try
		{
			WaveBankFormat.HEADER* header = (WaveBankFormat.HEADER*)((nint)e + 29);
			int hr = ReadWaveBankSegment(e, file, header, 0u, 52u);
			if (hr < 0)
			{
				return hr;
			}
			if (*(int*)header != 1145979479 || *(int*)((nint)header + 4) != 46 || *(int*)((nint)header + 8) != 44)
			{
				return -2147467259;
			}
			byte* info = stackalloc byte[24];
			if (GetFileInformationByHandleEx(file, _FILE_INFO_BY_HANDLE_CLASS.FileStandardInfo, info, 24u) == 0)
			{
				return HRESULT_FROM_WIN32(GetLastError());
			}
			long fileSize = *(long*)((nint)info + 8);
			for (int i = 0; i < 5; i++)
			{
				if ((long)(*(uint*)((nint)header + 12 + i * 8)) + *(uint*)((nint)header + 16 + i * 8) > fileSize)
				{
					return HRESULT_FROM_WIN32(38u);
				}
			}
			WaveBankFormat.BANKDATA* bankData = (WaveBankFormat.BANKDATA*)((nint)e + 81);
			hr = ReadWaveBankSegment(e, file, bankData, *(uint*)((nint)header + 12), 96u);
			if (hr < 0)
			{
				return hr;
			}
			uint flags = *(uint*)bankData;
			uint count = *(uint*)((nint)bankData + 4);
			uint entrySize = ((flags & 131072) != 0) ? 4u : 24u;
			uint entriesLength = *(uint*)((nint)header + 24);
			if (*(uint*)((nint)bankData + 72) != entrySize || (ulong)entrySize * count != entriesLength)
			{
				return -2147467259;
			}
			byte* entries = (byte*)@new(entriesLength);
			if (entries == null)
			{
				return -2147024882;
			}
			ResetBufferPointer((std.UniqueBytes*)((nint)e + 188), entries);
			hr = ReadWaveBankSegment(e, file, entries, *(uint*)((nint)header + 20), entriesLength);
			if (hr < 0)
			{
				return hr;
			}
			uint seekLength = *(uint*)((nint)header + 32);
			if ((flags & 524288) != 0 && seekLength != 0)
			{
				byte* seekData = (byte*)@new(seekLength);
				if (seekData == null)
				{
					return -2147024882;
				}
				ResetBufferPointer((std.UniqueBytes*)((nint)e + 192), seekData);
				hr = ReadWaveBankSegment(e, file, seekData, *(uint*)((nint)header + 28), seekLength);
				if (hr < 0)
				{
					return hr;
				}
			}
			uint namesLength = *(uint*)((nint)header + 40);
			if ((flags & 65536) != 0 && namesLength != 0)
			{
				uint nameSize = *(uint*)((nint)bankData + 76);
				if ((ulong)nameSize * count > namesLength)
				{
					return -2147467259;
				}
				hr = ReadWaveBankNames(e, file, count, nameSize, namesLength);
				if (hr < 0)
				{
					return hr;
				}
			}
			if ((flags & 1) != 0)
			{
				ResetHandle((std.ScopedHandle*)e, ReleaseHandle(&hFile));
				*(byte*)((nint)e + 28) = 1;
				return 0;
			}
			uint waveLength = *(uint*)((nint)header + 48);
			byte* waveData = (byte*)@new(waveLength);
			if (waveData == null)
			{
				return -2147024882;
			}
			ResetBufferPointer((std.UniqueBytes*)((nint)e + 196), waveData);
			ResetHandle((std.ScopedHandle*)e, ReleaseHandle(&hFile));
			hr = ReadWaveBankSegment(e, (void*)(*(int*)e), waveData, *(uint*)((nint)header + 44), waveLength);
			if (hr < 0)
			{
				return hr;
			}
			*(byte*)((nint)e + 28) = 1;
			return 0;
		}
		finally
		{
			CloseOwnedHandle(&hFile);
		}
	}

	/// <summary>
	/// Reads the names segment and enters each entry's name the way the map's operator[] does:
	/// lower_bound, an emplace at that hint when the key is absent, then the index is stored in
	/// the node's value (+40). The key string and the names buffer are temporaries in the arena.
	/// </summary>
	internal static int ReadWaveBankNames(WaveBankReader.Impl* e, void* hFile, uint count, uint nameSize, uint length)
	{
		sbyte* buffer = (sbyte*)@new(length);
		if (buffer == null)
		{
			return -2147024882;
		}
		std.StringBlock* key = null;
		try
		{
			int hr = ReadWaveBankSegment(e, hFile, buffer, *(uint*)((nint)e + 65), length);
			if (hr < 0)
			{
				return hr;
			}
			key = (std.StringBlock*)@new(24u);
			if (key == null)
			{
				return -2147024882;
			}
			// An empty string: inline buffer, size 0, capacity 15.
			*(byte*)key = 0;
			*(int*)((nint)key + 16) = 0;
			*(int*)((nint)key + 20) = 15;
			sbyte* name = stackalloc sbyte[64];
			std.NameTree* names = (std.NameTree*)((nint)e + 180);
			uint nameLength = (nameSize < 64u) ? nameSize : 63u;
			for (uint i = 0u; i < count; i++)
			{
				CopyName((ClosableHandleBuffer*)name, (sbyte*)((nint)buffer + (int)(i * nameSize)), nameLength);
				AssignCString(key, name);
				std.MapEntryIterator where;
				FindMapLowerBound(names, &where, key);
				if (*(int*)(&where) == *(int*)names || CompareMapKeys(names, key, GetMapKey(names, (std.MapNode*)(*(int*)(&where)))))
				{
					std.KeyTuple keyTuple;
					InitKeyTuple(&keyTuple, key);
					std.piecewise_construct_t piecewise_construct_t;
					std.NativeValue nativeValue;
					EmplaceMapHint(names, &where, *(std.MapIterator*)(&where), &piecewise_construct_t, &keyTuple, &nativeValue);
				}
				*(int*)(*(int*)(&where) + 40) = (int)i;
			}
			return 0;
		}
		finally
		{
			if (key != null)
			{
				TidyString(key, true, 0u);
				delete(key, 24u);
			}
			DeleteArray(buffer);
		}
	}

	/// <summary>
	/// Writes an entry's format from its MINIWAVEFORMAT (the bank's compact format at +165 when
	/// the compact flag is set): WAVEFORMATEX (18 bytes) for PCM, ADPCMWAVEFORMAT (50) with its
	/// samples per block and seven coefficients, WAVEFORMATEX with tag 0x161/0x162 for xWMA,
	/// XMA2WAVEFORMATEX (52, tag 0x166) with the entry's duration, loop region and seek table
	/// count. A maxsize below the format's size gives ERROR_INSUFFICIENT_BUFFER.
	/// </summary>
	internal static int GetImplWaveFormat(WaveBankReader.Impl* e, uint index, tWAVEFORMATEX* pFormat, uint maxsize)
	{
		if (pFormat == null || maxsize == 0)
		{
			return -2147024809;
		}
		if (index >= (uint)(*(int*)((nint)e + 85)))
		{
			return -2147467259;
		}
		int entries = *(int*)((nint)e + 188);
		if (entries == 0)
		{
			return -2147467259;
		}
		WaveBankFormat.MINIWAVEFORMAT* format;
		if ((*(int*)((nint)e + 81) & 131072) != 0)
		{
			format = (WaveBankFormat.MINIWAVEFORMAT*)((nint)e + 165);
		}
		else
		{
			format = (WaveBankFormat.MINIWAVEFORMAT*)((nint)entries + (int)(index * 24u) + 4);
		}
		uint word = *(uint*)format;
		uint channels = word >> 2 & 7u;
		uint rate = word >> 5 & 262143u;
		uint blockAlign = GetBlockAlign(format);
		uint size;
		ushort tag;
		uint avgBytesPerSec;
		switch (word & 3u)
		{
		case 0u:
			size = 18u;
			tag = 1;
			avgBytesPerSec = rate * blockAlign;
			break;
		case 2u:
			size = 50u;
			tag = 2;
			avgBytesPerSec = blockAlign * rate / GetAdpcmSamplesPerBlock(format);
			break;
		case 3u:
		{
			size = 18u;
			tag = (ushort)(((word & 2147483648u) == 0u) ? 353 : 354);
			uint bytesIndex = word >> 28 & 7u;
			avgBytesPerSec = (bytesIndex < 7u) ? WmaAvgBytesPerSec[bytesIndex] : 0u;
			break;
		}
		default:
			size = 52u;
			tag = 358;
			avgBytesPerSec = rate * blockAlign;
			break;
		}
		if (maxsize < size)
		{
			return HRESULT_FROM_WIN32(122u);
		}
		*(short*)pFormat = (short)tag;
		*(short*)((nint)pFormat + 2) = (short)channels;
		*(int*)((nint)pFormat + 4) = (int)rate;
		*(int*)((nint)pFormat + 8) = (int)avgBytesPerSec;
		*(short*)((nint)pFormat + 12) = (short)blockAlign;
		*(short*)((nint)pFormat + 14) = (short)GetBitsPerSample(format);
		*(short*)((nint)pFormat + 16) = (short)(size - 18u);
		if (tag == 2)
		{
			*(short*)((nint)pFormat + 18) = (short)GetAdpcmSamplesPerBlock(format);
			*(short*)((nint)pFormat + 20) = 7;
			for (int i = 0; i < 14; i++)
			{
				*(short*)((nint)pFormat + 22 + i * 2) = AdpcmCoefficients[i];
			}
		}
		else if (tag == 358)
		{
			WaveBankReader.Metadata metadata;
			GetImplMetadata(e, index, &metadata);
			uint* seekTable = GetSeekTableEntry(index, (byte*)(*(int*)((nint)e + 192)), (WaveBankFormat.HEADER*)((nint)e + 29), (WaveBankFormat.BANKDATA*)((nint)e + 81));
			uint duration = *(uint*)(&metadata);
			uint loopLength = *(uint*)((nint)(&metadata) + 8);
			*(short*)((nint)pFormat + 18) = (short)((channels + 1) / 2);
			*(int*)((nint)pFormat + 20) = (int)XmaChannelMask[channels];
			*(int*)((nint)pFormat + 24) = (int)duration;
			// XACT writes XMA in fixed 64 KB blocks; the seek table has one entry per block.
			*(int*)((nint)pFormat + 28) = 65536;
			*(int*)((nint)pFormat + 32) = 0;
			*(int*)((nint)pFormat + 36) = (int)duration;
			*(int*)((nint)pFormat + 40) = *(int*)((nint)(&metadata) + 4);
			*(int*)((nint)pFormat + 44) = (int)loopLength;
			*(byte*)((nint)pFormat + 48) = (byte)((loopLength != 0) ? 255 : 0);
			*(byte*)((nint)pFormat + 49) = 4;
			*(short*)((nint)pFormat + 50) = (short)((seekTable != null) ? (*seekTable) : 0u);
		}
		return 0;
	}

	/// <summary>
	/// Points at an entry's bytes in the wave data read by Open: its play region, or in a compact
	/// bank the place ComputePacketLayout gives. An index out of range or a reader without entries
	/// gives E_FAIL, as does a streaming bank (its data stays in the file); wave data not read yet
	/// gives ERROR_IO_INCOMPLETE, and a region past the wave data segment ERROR_HANDLE_EOF.
	/// </summary>
	internal static int GetImplWaveData(WaveBankReader.Impl* e, uint index, byte** pData, uint* dataSize)
	{
		if (pData == null || dataSize == null)
		{
			return -2147024809;
		}
		if (index >= (uint)(*(int*)((nint)e + 85)))
		{
			return -2147467259;
		}
		int entries = *(int*)((nint)e + 188);
		if (entries == 0)
		{
			return -2147467259;
		}
		if ((*(int*)((nint)e + 81) & 1) != 0)
		{
			return -2147467259;
		}
		if (*(byte*)((nint)e + 28) == 0)
		{
			return HRESULT_FROM_WIN32(996u);
		}
		uint offset;
		uint length;
		if ((*(int*)((nint)e + 81) & 131072) != 0)
		{
			ComputePacketLayout((WaveBankFormat.ENTRYCOMPACT*)((nint)entries + (int)(index * 4u)), &offset, &length, index, (WaveBankFormat.HEADER*)((nint)e + 29), (WaveBankFormat.BANKDATA*)((nint)e + 81), (WaveBankFormat.ENTRYCOMPACT*)entries);
		}
		else
		{
			offset = *(uint*)((nint)entries + (int)(index * 24u) + 8);
			length = *(uint*)((nint)entries + (int)(index * 24u) + 12);
		}
		if ((ulong)offset + length > *(uint*)((nint)e + 77))
		{
			return HRESULT_FROM_WIN32(38u);
		}
		*(int*)pData = *(int*)((nint)e + 196) + (int)offset;
		*(int*)dataSize = (int)length;
		return 0;
	}

	/// <summary>
	/// Fills the 20-byte Metadata: duration, loop start, loop length, offset and length in bytes.
	/// A full entry gives its own duration (the top 28 bits of its first word), loop region and
	/// play region. A compact entry has no loop region; its place comes from ComputePacketLayout
	/// and its duration from ComputeSampleCount with its seek table.
	/// </summary>
	internal static int GetImplMetadata(WaveBankReader.Impl* e, uint index, WaveBankReader.Metadata* metadata)
	{
		if (metadata == null)
		{
			return -2147024809;
		}
		if (index >= (uint)(*(int*)((nint)e + 85)))
		{
			return -2147467259;
		}
		int entries = *(int*)((nint)e + 188);
		if (entries == 0)
		{
			return -2147467259;
		}
		if ((*(int*)((nint)e + 81) & 131072) != 0)
		{
			uint offset;
			uint length;
			WaveBankFormat.HEADER* header = (WaveBankFormat.HEADER*)((nint)e + 29);
			WaveBankFormat.BANKDATA* bankData = (WaveBankFormat.BANKDATA*)((nint)e + 81);
			ComputePacketLayout((WaveBankFormat.ENTRYCOMPACT*)((nint)entries + (int)(index * 4u)), &offset, &length, index, header, bankData, (WaveBankFormat.ENTRYCOMPACT*)entries);
			uint* seekTable = GetSeekTableEntry(index, (byte*)(*(int*)((nint)e + 192)), header, bankData);
			*(int*)metadata = (int)ComputeSampleCount(length, bankData, seekTable);
			*(int*)((nint)metadata + 4) = 0;
			*(int*)((nint)metadata + 8) = 0;
			*(int*)((nint)metadata + 12) = (int)offset;
			*(int*)((nint)metadata + 16) = (int)length;
		}
		else
		{
			nint entry = (nint)entries + (int)(index * 24u);
			*(int*)metadata = (int)((uint)(*(int*)entry) >> 4);
			*(int*)((nint)metadata + 4) = *(int*)(entry + 16);
			*(int*)((nint)metadata + 8) = *(int*)(entry + 20);
			*(int*)((nint)metadata + 12) = *(int*)(entry + 8);
			*(int*)((nint)metadata + 16) = *(int*)(entry + 12);
		}
		return 0;
	}

	/// <summary>
	/// A MINIWAVEFORMAT's block align: the field itself for PCM, channels * bits / 8 for XMA,
	/// (field + 22) * channels for ADPCM, and for xWMA the table entry its low 5 bits pick (0 past
	/// the table).
	/// </summary>
	internal static uint GetBlockAlign(WaveBankFormat.MINIWAVEFORMAT* e)
	{
		uint word = *(uint*)e;
		uint field = word >> 23 & 255u;
		switch (word & 3u)
		{
		case 1u:
			return (word >> 2 & 7u) * GetBitsPerSample(e) / 8u;
		case 2u:
			return (field + 22u) * (word >> 2 & 7u);
		case 3u:
			field &= 31u;
			return (field < 17u) ? WmaBlockAlign[field] : 0u;
		default:
			return field;
		}
	}
}
