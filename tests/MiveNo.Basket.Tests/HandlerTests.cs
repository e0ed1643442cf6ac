/*
 * Tests MaterialHandler inside a dependency sequence and alone: options loading, the short path
 * when another property changed, branching into copies, the repositories it asks for, and its log
 * lines. Run puts a second handler, registered on Color, after the material one.
 */
using MiveNo.Basket.ServiceInfrastructure;
using MiveNo.Data.Access.Base.GroupRepositories;
using DoorState = MiveNo.Basket.ServiceInfrastructure.TestableHandlersProcessingState<DoorConfiguration, DoorConfiguration>;

namespace MiveNo.Basket.Tests;

public class HandlerTests
{
    /// <summary>
    /// Hands out a new MaterialRepository and notes each type asked for.
    /// </summary>
    public class RecordingRepositories : IConfiguratorOptionsRepository
    {
        public List<Type> Requested { get; } = new();

        public T Get<T>()
        {
            this.Requested.Add(typeof(T));
            // The cast through object compiles for any T but succeeds only when T is
            // MaterialRepository.
            return (T)(object)new MaterialRepository();
        }
    }

    public class Later : PipelineTests.Step;

    private static Task<DoorState> Run(DoorState state) =>
        new DependencySequence<DoorConfiguration, DoorConfiguration, DoorState>(Door.Services())
            .Init(state)
            .RegisterSequentialHandler<MaterialHandler>(x => x.Material!)
            .RegisterSequentialHandler<Later>(x => x.Color!)
            .Run();

    [Fact]
    public async Task EnumHandler_LoadsOptionsAndKeepsTheRequestedValue()
    {
        // Width 900 keeps all three materials, and Steel is among them, so the requested value
        // stays.
        var state = await Run(Door.State(DoorMaterial.Steel));

        Assert.Equal(3, state.Result.MaterialOptions!.Count);
        Assert.Equal(DoorMaterial.Steel, state.Result.Material);
    }

    [Fact]
    public async Task EnumHandler_ShortPathCopiesTheRequestedValueWithoutLoading()
    {
        // Glass is not offered at width 1200, yet the test expects it kept, with no options
        // loaded, because the changed property is Color.
        var state = await Run(Door.State(DoorMaterial.Glass, width: 1200, changedPropertyName: nameof(DoorConfiguration.Color)));

        Assert.Null(state.Result.MaterialOptions);
        Assert.Equal(DoorMaterial.Glass, state.Result.Material);
    }

    [Fact]
    public async Task EnumHandler_BranchesIntoOneClonePerPermittedOption()
    {
        var state = await Run(Door.State(DoorMaterial.Steel));
        var handler = new MaterialHandler(new RecordingRepositories());

        // 1 and 3 are the IdInt values of Wood and Glass.
        var branches = handler.PostProcessBranching(state, new[] { 1, 3 })!;

        Assert.Equal(new DoorMaterial?[] { DoorMaterial.Wood, DoorMaterial.Glass }, branches.Select(x => x.Result.Material));
        Assert.EndsWith("Material = Glass (3)", branches[1].Log.ToString().TrimEnd());
        // Branches are copies: the state they came from keeps Steel.
        Assert.Equal(DoorMaterial.Steel, state.Result.Material);
        // The string "all" is expected to give a branch for each of the three options.
        Assert.Equal(3, handler.PostProcessBranching(state, "all")!.Count);
        Assert.Equal(new[] { "Material" }, handler.ImpactedPropertiesNames);
    }

    [Fact]
    public async Task TestableHandler_CollectsFromEachUsedRepository()
    {
        var repositories = new RecordingRepositories();

        await new MaterialHandler(repositories).CollectFilteringProperties(Door.State(null));

        Assert.Equal(new[] { typeof(MaterialRepository) }, repositories.Requested);
    }

    [Fact]
    public async Task TestableHandler_LogsANullValueOnce()
    {
        var state = Door.State(null);

        await new MaterialHandler(new RecordingRepositories()).Handle(state);

        // The request line carries a leading "* " and shows null as (null); the result line shows
        // the default Wood with its number 1.
        Assert.Equal(new[] { "* Material = (null)", "Material = Wood (1)" }, state.Log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
