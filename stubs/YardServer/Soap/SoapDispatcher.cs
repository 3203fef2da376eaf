// Part of the yard server stand-in: the SOAP 1.1 endpoint a WCF BasicHttpBinding client of a service contract talks to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.AspNetCore.Http;

namespace YardServer.Soap
{
    /// <summary>
    /// Answers the calls of a WCF BasicHttpBinding (SOAP 1.1) client over one service contract
    /// interface: the SOAPAction header selects the [OperationContract] method, each parameter is read
    /// from the wrapped body through DataContractSerializer and the result is written back as
    /// {Op}Response/{Op}Result. Any exception of the service goes back as a SOAP fault.
    /// </summary>
    public sealed class SoapDispatcher<TContract> where TContract : class
    {
        private const string SoapEnvelopeNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string DefaultContractNamespace = "http://tempuri.org/";

        private readonly TContract _service;
        private readonly string _contractNamespace;
        private readonly Dictionary<string, SoapOperation> _operationsByAction = new Dictionary<string, SoapOperation>();
        private readonly Dictionary<string, SoapOperation> _operationsByName = new Dictionary<string, SoapOperation>();

        public SoapDispatcher(TContract service)
        {
            _service = service;

            var contractAttribute = typeof(TContract).GetCustomAttribute<ServiceContractAttribute>()
                                    ?? throw new ArgumentException($"{typeof(TContract)} is no service contract.");
            _contractNamespace = contractAttribute.Namespace ?? DefaultContractNamespace;
            var contractName = contractAttribute.Name ?? typeof(TContract).Name;
            var actionBase = _contractNamespace.EndsWith("/") ? _contractNamespace : _contractNamespace + "/";

            foreach (var method in typeof(TContract).GetMethods())
            {
                var operationAttribute = method.GetCustomAttribute<OperationContractAttribute>();
                if (operationAttribute == null)
                    continue;

                var operation = new SoapOperation(method, operationAttribute.Name ?? method.Name, _contractNamespace);
                _operationsByAction[operationAttribute.Action ?? $"{actionBase}{contractName}/{operation.Name}"] = operation;
                _operationsByName[operation.Name] = operation;
            }
        }

        public async Task HandleAsync(HttpContext context)
        {
            var requestBody = new MemoryStream();
            await context.Request.Body.CopyToAsync(requestBody);
            requestBody.Position = 0;

            byte[] responseBody;
            IReadOnlyList<Action> afterResponse = Array.Empty<Action>();
            try
            {
                var (operation, arguments) = ReadRequest(requestBody, context.Request.Headers["SOAPAction"].ToString());
                // The service works on shared in-memory data: one call at a time, and the result is
                // serialized before the next call may change it.
                lock (_service)
                {
                    try
                    {
                        var result = Invoke(operation, arguments);
                        responseBody = WriteResponse(operation, result);
                    }
                    finally
                    {
                        afterResponse = (_service as IPendingNotifications)?.TakePendingNotifications() ?? afterResponse;
                    }
                }
                context.Response.StatusCode = StatusCodes.Status200OK;
            }
            catch (FaultException e)
            {
                // A fault the service means to send, as WCF sends it: its code (sender or receiver).
                responseBody = WriteFault(e.Code.IsSenderFault ? "s:Client" : "s:Server", e.Message);
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            }
            catch (SoapRequestException e)
            {
                responseBody = WriteFault("s:Client", e.Message);
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            }
            catch (Exception e)
            {
                // Any other exception goes back as a server fault carrying its own message. A WCF
                // service, unless exception details are included in faults, replaces that message
                // with a generic internal-error text.
                responseBody = WriteFault("s:Server", e.Message);
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
            }

            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength = responseBody.Length;
            await context.Response.Body.WriteAsync(responseBody);
            await context.Response.CompleteAsync();

            // Notifications caused by the call go out once the caller has its answer.
            foreach (var notification in afterResponse)
            {
                try
                {
                    notification();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"YardServer: notification failed: {e.Message}");
                }
            }
        }

        private (SoapOperation, object[]) ReadRequest(Stream requestBody, string soapAction)
        {
            try
            {
                var settings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, DtdProcessing = DtdProcessing.Prohibit };
                using var reader = XmlDictionaryReader.CreateDictionaryReader(XmlReader.Create(requestBody, settings));

                reader.MoveToContent();
                if (!reader.IsStartElement("Envelope", SoapEnvelopeNamespace))
                    throw new SoapRequestException("The request is no SOAP 1.1 envelope.");
                reader.ReadStartElement();
                reader.MoveToContent();
                if (reader.IsStartElement("Header", SoapEnvelopeNamespace))
                    reader.Skip();
                reader.ReadStartElement("Body", SoapEnvelopeNamespace);
                reader.MoveToContent();

                var operation = FindOperation(soapAction.Trim().Trim('"'), reader.LocalName);
                if (!reader.IsStartElement(operation.Name, _contractNamespace))
                    throw new SoapRequestException($"The body does not hold the {operation.Name} request.");

                var arguments = operation.Parameters.Select(p => p.DefaultValue).ToArray();
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return (operation, arguments);
                }

                reader.ReadStartElement();
                reader.MoveToContent();
                while (reader.NodeType == XmlNodeType.Element)
                {
                    var index = Array.FindIndex(operation.Parameters, p => p.Name == reader.LocalName && reader.NamespaceURI == _contractNamespace);
                    if (index < 0)
                        reader.Skip();
                    else
                        arguments[index] = operation.Parameters[index].Serializer.ReadObject(reader, verifyObjectName: false);
                    reader.MoveToContent();
                }
                return (operation, arguments);
            }
            catch (Exception e) when (e is XmlException || e is SerializationException)
            {
                throw new SoapRequestException($"The request could not be read: {e.Message}");
            }
        }

        private SoapOperation FindOperation(string soapAction, string bodyElementName)
        {
            if (!string.IsNullOrEmpty(soapAction))
            {
                if (_operationsByAction.TryGetValue(soapAction, out var byAction))
                    return byAction;
                throw new SoapRequestException($"The action '{soapAction}' is not part of {typeof(TContract).FullName}.");
            }
            // When the SOAPAction header is empty, this stub picks the operation by the name of
            // the first body element. A WCF service instead selects operations by action alone, so
            // an empty or unknown action there gets an action-not-supported fault unless an
            // operation accepts any action.
            if (_operationsByName.TryGetValue(bodyElementName, out var byName))
                return byName;
            throw new SoapRequestException($"The operation '{bodyElementName}' is not part of {typeof(TContract).FullName}.");
        }

        private object Invoke(SoapOperation operation, object[] arguments)
        {
            try
            {
                return operation.Method.Invoke(_service, arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException is NotImplementedException)
            {
                throw new NotImplementedException($"{operation.Name} is not answered by the yard server stand-in.");
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }

        private byte[] WriteResponse(SoapOperation operation, object result)
        {
            return WriteEnvelope(writer =>
            {
                writer.WriteStartElement(operation.Name + "Response", _contractNamespace);
                operation.ResultSerializer?.WriteObject(writer, result);
                writer.WriteEndElement();
            });
        }

        private static byte[] WriteFault(string faultCode, string faultString)
        {
            return WriteEnvelope(writer =>
            {
                writer.WriteStartElement("s", "Fault", SoapEnvelopeNamespace);
                writer.WriteElementString("faultcode", faultCode);
                writer.WriteStartElement("faultstring");
                writer.WriteAttributeString("xml", "lang", null, "en-US");
                writer.WriteString(faultString);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
        }

        private static byte[] WriteEnvelope(Action<XmlDictionaryWriter> writeBodyContent)
        {
            var stream = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateTextWriter(stream, new UTF8Encoding(false), ownsStream: false))
            {
                writer.WriteStartElement("s", "Envelope", SoapEnvelopeNamespace);
                writer.WriteStartElement("s", "Body", SoapEnvelopeNamespace);
                writeBodyContent(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return stream.ToArray();
        }

        private sealed class SoapOperation
        {
            public SoapOperation(MethodInfo method, string name, string contractNamespace)
            {
                Method = method;
                Name = name;
                Parameters = method.GetParameters()
                                   .Select(p => new SoapParameter(p, contractNamespace))
                                   .ToArray();
                ResultSerializer = method.ReturnType == typeof(void)
                                       ? null
                                       : new DataContractSerializer(method.ReturnType, name + "Result", contractNamespace);
            }

            public MethodInfo Method { get; }
            public string Name { get; }
            public SoapParameter[] Parameters { get; }
            public DataContractSerializer ResultSerializer { get; }
        }

        private sealed class SoapParameter
        {
            public SoapParameter(ParameterInfo parameter, string contractNamespace)
            {
                Name = parameter.Name;
                DefaultValue = parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null;
                Serializer = new DataContractSerializer(parameter.ParameterType, parameter.Name, contractNamespace);
            }

            public string Name { get; }
            public object DefaultValue { get; }
            public DataContractSerializer Serializer { get; }
        }
    }

    /// <summary>
    /// A request the dispatcher cannot read or route; answered as a client fault.
    /// </summary>
    public sealed class SoapRequestException : Exception
    {
        public SoapRequestException(string message) : base(message) { }
    }
}
