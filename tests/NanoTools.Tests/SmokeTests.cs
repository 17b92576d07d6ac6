using NanoTools.ViewModels;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void A()
    {
        var vm = new SelectViewModel();
        Assert.True(vm.IsConvert);
    }
}
