/*
 * Holds an ordered list of sequential handlers and a list of async handlers, all of which read and
 * write one shared state object. Init must be called first because it creates the lists. After
 * that, handlers are registered, and Run executes the sequential handlers one after another before
 * starting all async handlers together. A request property linked to a sequential handler lets a
 * run mark every earlier handler to skip full processing. Run returns the same state object Init
 * received.
 */
using Microsoft.Extensions.DependencyInjection;
using MiveNo.Data;
using System.Linq.Expressions;

namespace MiveNo.Basket.ServiceInfrastructure
{
    public class DependencySequence<TRequest, TResult, TState> : IDependencySequence<TRequest, TResult, TState>
        where TRequest : IConfiguration
        where TResult : IConfiguration
        where TState : IHandlersProcessingState<TRequest, TResult>, new()
    {
        protected TState State;
        protected IList<IHandler<TRequest, TResult, TState>> AsyncHandlers;
        protected IList<IHandler<TRequest, TResult, TState>> SequentialHandlers;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Maps a request property name to the sequential handler registered with it. Each name may
        /// belong to only one handler, because Dictionary.Add throws on a repeat.
        /// </summary>
        private Dictionary<string, IHandler<TRequest, TResult, TState>> _sequentialHandlersLinkedProperties;

        public DependencySequence(IServiceProvider serviceProvider)
        {
            this._serviceProvider = serviceProvider;
        }

        public IDependencySequence<TRequest, TResult, TState> Init(TState initialState)
        {
            this.State = initialState;
            this.AsyncHandlers = new List<IHandler<TRequest, TResult, TState>>();
            this.SequentialHandlers = new List<IHandler<TRequest, TResult, TState>>();
            this._sequentialHandlersLinkedProperties = new Dictionary<string, IHandler<TRequest, TResult, TState>>();
            return this;
        }

        public IDependencySequence<TRequest, TResult, TState> RegisterSequentialHandler<THandler>(
            params Expression<Func<TRequest, object>>[] properties)
            where THandler : IHandler<TRequest, TResult, TState>
        {
            // Constructor dependencies are resolved from the service provider, so each
            // registration builds a new instance.
            var handler = (THandler)ActivatorUtilities.CreateInstance(this._serviceProvider, typeof(THandler));

            // Only one handler per concrete type is allowed in each list, though the same type may
            // still appear once in both lists.
            if (this.SequentialHandlers.Any(h => h.GetType() == handler.GetType()))
                throw new HandlerAlreadyRegisteredException(HandlerType.Sequential, handler.GetType());

            this.SequentialHandlers.Add(handler);
            foreach (var p in properties)
            {
                // Accepts lambdas such as x => x.Name, and also value-type properties boxed to
                // object, which arrive wrapped in a Convert node. Any other lambda yields null and
                // is ignored.
                string? propertyName = (p.Body as UnaryExpression)?.Operand is MemberExpression member ? member.Member.Name : (p.Body as MemberExpression)?.Member.Name;
                if (propertyName != null)
                {
                    this._sequentialHandlersLinkedProperties.Add(propertyName, handler);
                }
            }

            return this;
        }

        public IDependencySequence<TRequest, TResult, TState> RegisterAsyncHandler<THandler>()
            where THandler : IHandler<TRequest, TResult, TState>
        {
            var handler = (THandler)ActivatorUtilities.CreateInstance(this._serviceProvider, typeof(THandler));

            if (this.AsyncHandlers.Any(h => h.GetType() == handler.GetType()))
                throw new HandlerAlreadyRegisteredException(HandlerType.Async, handler.GetType());

            this.AsyncHandlers.Add(handler);
            return this;
        }

        public virtual async Task<TState> Run()
        {
            await this.ProcessSequentialScope();
            await this.ProcessAsyncScope();

            this.VerifyIfAllHandlersProcessed();

            return this.State;
        }

        public virtual async Task InvokeHandler(IHandler<TRequest, TResult, TState> handler)
        {
            await handler.Handle(this.State);
            handler.IsProcessed = true;
        }

        private async Task ProcessSequentialScope()
        {
            // This is the index of the handler linked to the changed property, or -1 when nothing
            // changed or the property has no linked handler.
            int startingIndex = this.State.ChangedPropertyName != null && this._sequentialHandlersLinkedProperties.TryGetValue(this.State.ChangedPropertyName, out var linkedHandler) ? this.SequentialHandlers.IndexOf(linkedHandler) : -1;

            foreach (var handler in this.SequentialHandlers)
            {
                // Handlers already marked processed are not invoked again, so a second Run on the
                // same instance only finishes what remains.
                if (!handler.IsProcessed)
                {
                    try
                    {
                        // If the linked handler is at index 2, handlers 0 and 1 get true and take
                        // their short path, while handler 2 and later ones run fully.
                        handler.SkipFullProcessing = startingIndex >= 0 && startingIndex > this.SequentialHandlers.IndexOf(handler);

                        await this.InvokeHandler(handler);
                    }
                    catch (Exception ex) when (!(ex is BusinessException))
                    {
                        throw new HandlerProcessingException(HandlerType.Sequential, handler.GetType(), ex);
                    }
                }
            }
        }

        private async Task ProcessAsyncScope()
        {
            try
            {
                // All async handlers start at once and share State. If several fail, only the
                // first exception rethrown by the awaited WhenAll is caught, and it is wrapped
                // without naming a handler.
                await Task.WhenAll(this.AsyncHandlers.Select(this.InvokeHandler));
            }
            catch (Exception ex) when (!(ex is BusinessException))
            {
                throw new HandlerProcessingException(HandlerType.Async, ex);
            }
        }

        private void VerifyIfAllHandlersProcessed()
        {
            // Every sequential and async handler still not marked processed is listed by type name
            // in the thrown exception.
            var notProcessed = this.SequentialHandlers.Where(x => !x.IsProcessed).ToList();
            notProcessed.AddRange(this.AsyncHandlers.Where(x => !x.IsProcessed));

            if (notProcessed.Any())
                throw new HandlerProcessingException(notProcessed.Select(x => x.GetType()));
        }
    }
}
