/*
 * Tests library helpers with door types: deep cloning with a change applied to the copy, choosing
 * a default option id, scoped registration of the assembly calculation service, property access
 * through lambdas, listing a memory cache's string keys, and statistics that time handlers and
 * turn their option counts into an estimate and a progress share.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Basket.ServiceInfrastructure;
using MiveNo.Basket.Testing;

namespace MiveNo.Basket.Tests;

public class HelperTests
{
    [Fact]
    public void DeepClone_ChangesTheCopyOnly()
    {
        var state = Door.State(DoorMaterial.Wood);

        // The action runs on the clone only, and the clone's request is a distinct object.
        var clone = state.DeepClone(x => x.Result.Color = "Blue")!;

        Assert.Equal(("Blue", "Red"), (clone.Result.Color, state.Result.Color));
        Assert.NotSame(state.Request, clone.Request);
    }

    [Fact]
    public void GetDefaultParameterById_KeepsAnOfferedValueElseTakesTheFirstOrTheFallback()
    {
        var options = MaterialRepository.Materials;

        // An offered value is kept even with no fallback.
        Assert.Equal(DoorMaterial.Glass, options.GetDefaultParameterById<MaterialOption, DoorMaterial?>(DoorMaterial.Glass, null));
        // With no chosen value the first option, Wood, wins over the fallback.
        Assert.Equal(DoorMaterial.Wood, options.GetDefaultParameterById<MaterialOption, DoorMaterial?>(null, DoorMaterial.Steel));
        // With no options at all the fallback is returned, whatever value was chosen.
        Assert.Equal(DoorMaterial.Steel, Array.Empty<MaterialOption>().GetDefaultParameterById<MaterialOption, DoorMaterial?>(DoorMaterial.Glass, DoorMaterial.Steel));
    }

    [Fact]
    public void AddAssemblyCalculations_GivesOneServicePerScope()
    {
        var provider = new ServiceCollection().AddAssemblyCalculations<DoorConfiguration>().BuildServiceProvider();
        using var first = provider.CreateScope();
        using var second = provider.CreateScope();

        var service = first.ServiceProvider.GetRequiredService<IAssemblyCalculationService<DoorConfiguration>>();

        Assert.IsType<AssemblyCalculationService<DoorConfiguration>>(service);
        // Scoped lifetime: the same instance within one scope, a new one in another.
        Assert.Same(service, first.ServiceProvider.GetRequiredService<IAssemblyCalculationService<DoorConfiguration>>());
        Assert.NotSame(service, second.ServiceProvider.GetRequiredService<IAssemblyCalculationService<DoorConfiguration>>());
    }

    [Fact]
    public void PropertyAccessLambdas_NameReadAndWriteAProperty()
    {
        var door = new DoorConfiguration { Width = 900 };

        door.SetPropertyValue(x => x.Color, "Red");

        Assert.Equal("Width", PropertyAccessLambdaExtensions.GetPropertyInfo<DoorConfiguration>(x => x.Width).Name);
        Assert.Equal("Red", door.GetPropertyValue(x => x.Color));
    }

    [Fact]
    public void GetCacheKeys_ListsTheStringKeys()
    {
        using var cache = new MemoryCache(new MemoryCacheOptions());
        cache.Set("door", 1);
        cache.Set("frame", 2);
        // A non-string key, which the listing is expected to leave out; sorting the result keeps
        // the check independent of enumeration order.
        cache.Set(3, 3);

        Assert.Equal(new[] { "door", "frame" }, cache.GetCacheKeys()!.Order());
    }

    [Fact]
    public async Task Statistics_AveragesOptionsIntoAnEstimateAndProgress()
    {
        // nameof(String) is "String", naming the string handler type as the leaf.
        var statistics = new Statistics { LeafNames = { nameof(String) }, SuccessCount = 1 };
        await statistics.CollectHandlerProcessingTime(typeof(int), () => Task.CompletedTask);
        await statistics.CollectHandlerProcessingTime(typeof(int), () => Task.CompletedTask);
        await statistics.CollectHandlerProcessingTime(typeof(string), () => Task.CompletedTask);

        statistics.CollectHandlerOptionsCount(typeof(int), 2);
        statistics.CollectHandlerOptionsCount(typeof(int), 4);
        statistics.CollectHandlerOptionsCount(typeof(string), 5);

        Assert.Equal((3, 2), (statistics.ExecutedHandlersCount, statistics.HandlersProcessing[typeof(int)].Count));
        // The expected 3 equals the average of the int handler's counts 2 and 4, so the leaf's 5
        // does not enter it; Percentage is then SuccessCount 1 over 3.
        Assert.Equal(3, statistics.EstimatedCount);
        Assert.Equal(1 / 3d, statistics.Percentage, 6);
        // Counting options for a type never timed is expected to throw.
        Assert.Throws<KeyNotFoundException>(() => statistics.CollectHandlerOptionsCount(typeof(long), 1));
    }
}
