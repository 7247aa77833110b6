using System.Web.Services;
using System.Web.Services.Protocols;

namespace galroVex.LicenseWebSrv
{
    /// <summary>
    /// SOAP client of the licence service. The URL comes from the settings; here it points at
    /// stubs/license_service.py, which refuses every request.
    /// </summary>
    [WebServiceBinding(Name = "LicenseWebSrvSoap", Namespace = "http://tempuri.org/")]
    public class LicenseWebSrv : SoapHttpClientProtocol
    {
        public LicenseWebSrv()
        {
            this.Url = galroVex.Properties.Settings.Default.galroVex_LicenseWebSrv_LicenseWebSrv;
        }

        [SoapDocumentMethod("http://tempuri.org/RegisterLicense", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool RegisterLicense(string info1, string info2, string info3, string info4, string serial, string vendor)
        {
            object[] results = this.Invoke("RegisterLicense", new object[] { info1, info2, info3, info4, serial, vendor });
            return (bool)results[0];
        }
    }
}
