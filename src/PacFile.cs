using System;
using DirectX;

/// pacfile (56 bytes): the sample list (std::list<SampleEntry>) at +0, the file's bytes
/// (unique_ptr<uint8_t[]>) at +8, their count at +12, the WaveBankReader at +16 (null when the PAC
/// has no bank), the wave bank's offset in the file at +52.
/// SampleEntry (24 bytes): format tag (ushort) +0, channels (ushort) +2, sample rate +4, duration
/// in samples +8, loop start +12, loop length +16, source +20: the bank entry's index, or the
/// RIFF sound's offset in the file with the top bit set.
internal unsafe partial class Module1
{
	internal static pacfile* InitPacFile(pacfile* e) => throw new NotImplementedException();
	/// Loads a PAC file; 0 on success, a failing HRESULT otherwise.
	internal static int LoadPacFile(pacfile* e, char* fileName) => throw new NotImplementedException();
	/// Writes one sound as a RIFF WAVE file; 0 on success, a failing HRESULT otherwise.
	internal static int ExportSample(pacfile* e, SampleEntry* entry, sbyte* fileName) => throw new NotImplementedException();
	/// The bank's name for a bank entry, or null for a RIFF sound or an entry without a name.
	internal static std.StringBlock* FindSampleName(pacfile* e, SampleEntry* entry) => throw new NotImplementedException();
	internal static void zq(pacfile* e) => throw new NotImplementedException();
}
