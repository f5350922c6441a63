/*
 * Marks the result of each operation it is added to by swapping the dispatcher's invoker for a
 * wrapper. The wrapper delegates every member to the invoker it replaced. On the synchronous path
 * it appends a mark to the returned Greeting. This happens after the service has run and before
 * the reply is serialized.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ExampleServer
{
    /// <summary>
    /// Wraps each operation's invoker so that the greeting it returns is marked.
    /// </summary>
    public class MarkingOperationBehavior : IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            // Keeps the existing invoker inside the wrapper, because that invoker is what actually
            // calls the service method.
            dispatchOperation.Invoker = new MarkingInvoker(dispatchOperation.Invoker);
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        private class MarkingInvoker : IOperationInvoker
        {
            private readonly IOperationInvoker _inner;

            public MarkingInvoker(IOperationInvoker inner)
            {
                _inner = inner;
            }

            public bool IsSynchronous
            {
                get { return _inner.IsSynchronous; }
            }

            public object[] AllocateInputs()
            {
                return _inner.AllocateInputs();
            }

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                // The result is cast to Greeting, so the wrapper fits only operations returning
                // Greeting. The outputs come straight from the inner invoker.
                Greeting result = (Greeting)_inner.Invoke(instance, inputs, out outputs);
                // Changes the returned object in place. The serializer, and any surrogate, see it
                // afterwards, so "[operation behaviour]" lands before "[surrogate]".
                result.Text += " [operation behaviour]";
                return result;
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                // The asynchronous path passes through unchanged and adds no mark.
                return _inner.InvokeBegin(instance, inputs, callback, state);
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                return _inner.InvokeEnd(instance, out outputs, result);
            }
        }
    }
}
