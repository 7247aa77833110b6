using System.Web.Services;
using System.Web.Services.Protocols;

namespace galroVex.galroVexWeb
{
    /// <summary>
    /// SOAP client of the update service. The URL comes from the settings; here it points at
    /// stubs/update_service.py.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public class Service : SoapHttpClientProtocol
    {
        public Service()
        {
            this.Url = galroVex.Properties.Settings.Default.galroVex_galroVexWeb_Service;
        }

        [SoapDocumentMethod("http://tempuri.org/CheckNewVersion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string CheckNewVersion()
        {
            object[] results = this.Invoke("CheckNewVersion", new object[0]);
            return (string)results[0];
        }
    }
}
