using System;
using DirectX;

internal unsafe partial class Module1
{
	internal static WaveBankReader.Impl* afb(WaveBankReader.Impl* e) => throw new NotImplementedException();
	internal static void afc(WaveBankReader.Impl* e) => throw new NotImplementedException();
	internal static int aff(WaveBankReader.Impl* e, char* szFileName) => throw new NotImplementedException();
	internal static int afh(WaveBankReader.Impl* e, uint index, tWAVEFORMATEX* pFormat, uint maxsize) => throw new NotImplementedException();
	internal static int afi(WaveBankReader.Impl* e, uint index, byte** pData, uint* dataSize) => throw new NotImplementedException();
	internal static int afk(WaveBankReader.Impl* e, uint index, WaveBankReader.Metadata* metadata) => throw new NotImplementedException();
	internal static uint aeu(WaveBankFormat.MINIWAVEFORMAT* e) => throw new NotImplementedException();
}
