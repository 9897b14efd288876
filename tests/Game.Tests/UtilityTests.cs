using Xunit;

public class UtilityTests
{
	[Fact]
	public void UndoThenRedoRestoresTheAction()
	{
		UnReDo<string> history = new UnReDo<string>();
		history.PushAction("a");
		history.PushAction("b");
		Assert.Equal("b", history.UnDo());
		Assert.Equal("b", history.ReDo());
		Assert.Equal("b", history.UnDo());
		Assert.Equal("a", history.UnDo());
		Assert.Null(history.UnDo());
	}

	[Fact]
	public void UndoLimitDropsTheOldestAction()
	{
		UnReDo<string> history = new UnReDo<string>(2);
		history.PushAction("a");
		history.PushAction("b");
		history.PushAction("c");
		Assert.Equal("c", history.UnDo());
		Assert.Equal("b", history.UnDo());
		Assert.Null(history.UnDo());
	}

	[Fact]
	public void StringAndNumberHelpers()
	{
		Assert.Equal("*e--*", jStrUtil.ReplaceExcept("hello", 'e', '*'));
		Assert.Equal("heo", jStrUtil.RemoveChar("hello", 'l'));
		Assert.Equal(2, jStrUtil.CharCount("hello", 'l'));
		Assert.Equal(2, jNumUtil.CycleNumber(3, 4, 5));
		Assert.Equal(1.5f, jNumUtil.InverseLerp(2, 6, 8));
		Assert.Equal(new int[] { 0, 1, 2, 3 }, jNumUtil.SerialArray(4));
	}
}
