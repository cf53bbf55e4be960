using Xunit;

public unsafe class ArenaTests
{
	[Fact]
	public void Smoke()
	{
		void* p = Module1.@new(10u);
		Assert.True((ulong)p < 0x80000000ul);
	}
}
