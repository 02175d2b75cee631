/*
 * Runs one request and response exchange. The builder supplies a command maker and a response
 * receiver, the command bytes are sent with the expected reply length and the timeout, and the
 * reply is parsed. Up to three attempts are made, and nothing is sent while the communicator is
 * unavailable.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;

namespace ColorReaderSDK.CommandResponse
{
    static class CommandResponseHandler
    {
        internal delegate Tuple<ICommandMaker, IResponseReciever> CommandResponseBuilder();

        /// <summary>
        /// The same receiver is reused across retries. Its handler is returned even on failure, so
        /// callers must check Succeeded first.
        /// </summary>
        internal static async Task<CommandResponseResult> SendCommandAsync(IAsyncCommunicator communicator, int timeout, CommandResponseBuilder builder)
        {
            var cr = builder();
            var command = cr.Item1.Command();
            var responseReceiver = cr.Item2;

            byte tries = 0;
            bool success = false;

            if (communicator.IsAvailable())
            {
                do
                {
                    var dataRecieved = await communicator.ExecuteCommandAsync(command, responseReceiver.GetResponseLength(), timeout);
                    if (dataRecieved.Item1)
                    {
                        success = responseReceiver.Process(dataRecieved.Item2);
                    }
                    else
                    {
                        success = false;
                    }

                    if (success)
                    {
                        break;
                    }

                    tries = (byte)(tries + 1);
                } while (tries < 3);
            }

            return new CommandResponseResult { Succeeded = success, MessageReceiver = responseReceiver.ResponseHandler };
        }

        /// <summary>
        /// Each call of the returned delegate wraps a new CommandMaker and ResponseReciever around
        /// the one command and response pair given here.
        /// </summary>
        internal static CommandResponseHandler.CommandResponseBuilder BuildCommandResponseBuilder(Tuple<IDeviceCommand, IDeviceResponse> cr)
        {
            return () => {
                return new Tuple<ICommandMaker, IResponseReciever>(
                    new CommandMaker(cr.Item1),
                    new ResponseReciever(cr.Item2)
                    );
            };
        }
    }
}
