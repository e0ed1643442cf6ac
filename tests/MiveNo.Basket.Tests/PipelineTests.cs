/*
 * Tests for the dependency sequence that runs door-configuration handlers. Each test builds a
 * fresh sequence over a new state, registers logging steps, runs it, and checks the order and path
 * that the steps wrote into state.Log. The tests cover sequential-before-async order, the short
 * path for handlers registered before the changed property's handler, duplicate registration, how
 * failures are wrapped or passed through, the report of unprocessed handlers, and the HTTP status
 * each error type carries.
 */
using MiveNo.Basket.ConfiguratorInterface.Orca;
using MiveNo.Basket.ServiceInfrastructure;
using DoorState = MiveNo.Basket.ServiceInfrastructure.TestableHandlersProcessingState<DoorConfiguration, DoorConfiguration>;

namespace MiveNo.Basket.Tests;

public class PipelineTests
{
    /// <summary>
    /// Logs its name, marked when it takes the short path.
    /// </summary>
    public abstract class Step : Handler<DoorConfiguration, DoorConfiguration, DoorState>
    {
        /// <summary>
        /// The trailing space after each entry gives logs such as "First(short) Second Third ", so
        /// assertions compare the whole string.
        /// </summary>
        public override Task Handle(DoorState state)
        {
            state.Log.Append(this.GetType().Name + (this.SkipFullProcessing ? "(short) " : " "));
            return Task.CompletedTask;
        }
    }

    public class First : Step;

    public class Second : Step;

    public class Third : Step;

    public class Failing : Step
    {
        /// <summary>
        /// A plain exception that the sequence wraps in HandlerProcessingException.
        /// </summary>
        public override Task Handle(DoorState state) => throw new InvalidOperationException("broken");
    }

    public class Rejecting : Step
    {
        /// <summary>
        /// A business error that reaches the caller unwrapped in both scopes.
        /// </summary>
        public override Task Handle(DoorState state) => throw new OrcaPropertyTypeNotFoundException("Height");
    }

    /// <summary>
    /// Runs each handler but never marks it processed.
    /// </summary>
    public class ForgetfulSequence(IServiceProvider services) : DependencySequence<DoorConfiguration, DoorConfiguration, DoorState>(services)
    {
        /// <summary>
        /// Calling Handle alone leaves both registered handlers outstanding, so Run's completion
        /// check names them.
        /// </summary>
        public override Task InvokeHandler(IHandler<DoorConfiguration, DoorConfiguration, DoorState> handler) => handler.Handle(this.State);
    }

    /// <summary>
    /// Init binds the state before any handler is registered, and every test starts from a new
    /// sequence.
    /// </summary>
    private static IDependencySequence<DoorConfiguration, DoorConfiguration, DoorState> Sequence(DoorState state) =>
        new DependencySequence<DoorConfiguration, DoorConfiguration, DoorState>(Door.Services()).Init(state);

    [Fact]
    public async Task Run_RunsSequentialHandlersInOrderThenAsyncOnes()
    {
        var state = await Sequence(Door.State(null))
            .RegisterSequentialHandler<First>()
            .RegisterSequentialHandler<Second>()
            .RegisterAsyncHandler<Third>()
            .Run();

        // Sequential handlers run first in registration order, then the single async one.
        Assert.Equal("First Second Third ", state.Log.ToString());
    }

    [Fact]
    public async Task Run_SendsHandlersBeforeTheChangedPropertysOneDownTheirShortPath()
    {
        // With Color as the changed property, First, which is keyed to Width and registered before
        // Color's handler, logs "(short)". Second and Third run in full.
        var state = await Sequence(Door.State(null, changedPropertyName: nameof(DoorConfiguration.Color)))
            .RegisterSequentialHandler<First>(x => x.Width)
            .RegisterSequentialHandler<Second>(x => x.Color)
            .RegisterSequentialHandler<Third>()
            .Run();

        Assert.Equal("First(short) Second Third ", state.Log.ToString());
    }

    [Fact]
    public void Register_RejectsAHandlerTypeTwiceInOneScope()
    {
        // The same type is accepted once in each scope, and a second sequential registration is
        // rejected.
        var sequence = Sequence(Door.State(null)).RegisterSequentialHandler<First>().RegisterAsyncHandler<First>();

        var error = Assert.Throws<HandlerAlreadyRegisteredException>(() => sequence.RegisterSequentialHandler<First>());
        Assert.Equal($"Sequential handler {typeof(First)} was already registered", error.Message);
    }

    [Fact]
    public async Task Run_WrapsHandlerFailuresButPassesBusinessErrors()
    {
        var sequential = await Assert.ThrowsAsync<HandlerProcessingException>(() => Sequence(Door.State(null)).RegisterSequentialHandler<Failing>().Run());
        // The sequential message names the failing handler type, while the async message at 90
        // does not.
        Assert.Equal($"Sequential scope processing failed on handler {typeof(Failing)}", sequential.Message);
        Assert.Equal("broken", sequential.InnerException!.Message);

        var async = await Assert.ThrowsAsync<HandlerProcessingException>(() => Sequence(Door.State(null)).RegisterAsyncHandler<Failing>().Run());
        Assert.Equal("Async scope processing failed on handler", async.Message);

        await Assert.ThrowsAsync<OrcaPropertyTypeNotFoundException>(() => Sequence(Door.State(null)).RegisterSequentialHandler<Rejecting>().Run());
        await Assert.ThrowsAsync<OrcaPropertyTypeNotFoundException>(() => Sequence(Door.State(null)).RegisterAsyncHandler<Rejecting>().Run());
    }

    [Fact]
    public async Task Run_NamesTheHandlersLeftUnprocessed()
    {
        var sequence = new ForgetfulSequence(Door.Services()).Init(Door.State(null)).RegisterSequentialHandler<First>().RegisterAsyncHandler<Second>();

        var error = await Assert.ThrowsAsync<HandlerProcessingException>(() => sequence.Run());
        // Unprocessed handlers from both scopes are listed by short type name in registration
        // order.
        Assert.Equal("Not all sequential/async handlers were processed: First, Second", error.Message);
    }

    [Fact]
    public void Errors_CarryStatusAndErrorCode()
    {
        var business = new OrcaArgumentNullException("type");
        var service = new HandlerException("failed");

        // Business errors map to 400 with the business code, and handler errors map to 500 with
        // the server code.
        Assert.Equal((System.Net.HttpStatusCode.BadRequest, ConfiguratorErrorCodes.BusinessErrorCode), (business.StatusCode, business.ErrorCode));
        Assert.Equal((System.Net.HttpStatusCode.InternalServerError, ConfiguratorErrorCodes.ServerErrorCode), (service.StatusCode, service.ErrorCode));
    }
}
