// Stand-in for the dealer's SOAP web service (quoteData.asmx): its five operations, answered from
// the users and inventory in a data file, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace QuoteService
{
    public class QuoteServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Tns = "http://dealer-services.example/";
        static readonly string[] SearchedFields = { "StockNumber", "VIN", "ModelYear", "MakeDesc", "ModelDesc", "StyleDesc", "FullDesc", "ExtColor" };

        readonly XElement data;
        readonly HttpListener listener = new HttpListener();

        public string Address { get; }

        public QuoteServer(string dataFile, int port)
        {
            data = XElement.Load(dataFile);
            Address = $"http://127.0.0.1:{port}/quoteData.asmx";
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => listener.Close();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            XElement body;
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/quoteData.asmx")
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            try
            {
                string op = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                op = op.StartsWith(Tns.NamespaceName) ? op.Substring(Tns.NamespaceName.Length) : op;
                XElement request;
                using (var reader = new StreamReader(context.Request.InputStream))
                    request = XDocument.Parse(reader.ReadToEnd()).Root.Element(Soap + "Body").Element(Tns + op);
                if (request == null)
                    throw new InvalidOperationException($"The body holds no {op} for the SOAPAction given");
                body = new XElement(Tns + (op + "Response"), Perform(op, request));
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", e.Message));
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body));
            byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        static string Arg(XElement request, string name) => request.Element(Tns + name)?.Value.Trim() ?? "";

        static decimal Number(XElement request, string name) => decimal.Parse(Arg(request, name), CultureInfo.InvariantCulture);

        object Perform(string op, XElement request)
        {
            if (op == "LoginUser")
                return LoginUser(Arg(request, "UserEMailAddress"), Arg(request, "UserPWD"));

            var user = data.Elements("User").FirstOrDefault(u => (string)u.Attribute("UserID") == Arg(request, "UserName")
                && (string)u.Attribute("UserPWD") == Arg(request, "UserPWD")
                && (string)u.Attribute("DefCompanyCode") == Arg(request, "CompanyID")
                && (string)u.Attribute("UserActive") == "true");
            var vehicles = data.Elements("Vehicle").Where(v => user != null && (string)v.Attribute("CompanyID") == Arg(request, "CompanyID"));

            switch (op)
            {
                case "ListInventory":
                    return Result(op, Page(vehicles, request).Select(v => new XElement("ListInventory", v.Elements())));
                case "SearchInventory":
                    string value = Arg(request, "InvSearchValue");
                    var found = vehicles.Where(v => SearchedFields.Any(f => v.Element(f).Value.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0));
                    return Result(op, Page(found, request).Select(v => new XElement("SearchInventory", v.Elements())));
                case "GetInventoryImages":
                    string stockNum = Arg(request, "StockNumber"), type = Arg(request, "iType");
                    var images = data.Elements("Image").Where(i => (string)i.Attribute("StockNumber") == stockNum
                        && vehicles.Any(v => v.Element("StockNumber").Value == stockNum)
                        && (type == "All" || (string)i.Attribute("ImageType") == type));
                    return Result(op, images.Select(i => new XElement("InventoryImages",
                        new XElement("ImageType", (string)i.Attribute("ImageType")), new XElement("ImageFileName", (string)i.Attribute("ImageFileName")))));
                case "CalculatePayment":
                    if (user == null)
                        return null;
                    return new XElement(Tns + "CalculatePaymentResult", Payment((int)Number(request, "Term"), Number(request, "CapCost"),
                        Number(request, "Residual"), Number(request, "iRate"), Arg(request, "FinCalc") == "1").ToString("0.00", CultureInfo.InvariantCulture));
                default:
                    throw new InvalidOperationException($"No operation {op}");
            }
        }

        object LoginUser(string eMail, string password)
        {
            var user = data.Elements("User").FirstOrDefault(u => string.Equals((string)u.Attribute("EMailAddress"), eMail, StringComparison.OrdinalIgnoreCase));
            if (user == null || (string)user.Attribute("UserPWD") != password || (string)user.Attribute("UserActive") != "true")
                return Result("LoginUser", new XElement("UserActive", "false"));
            return Result("LoginUser", new[] { "UserID", "UserName", "EMailAddress", "LanguageCode", "DisplayUserName", "UserActive", "DefCompanyCode" }
                .Select(name => new XElement(name, (string)user.Attribute(name))));
        }

        // The rows, with no namespace, inside <OpResult>.
        static XElement Result(string op, object rows) => new XElement(Tns + (op + "Result"), rows);

        static IEnumerable<XElement> Page(IEnumerable<XElement> vehicles, XElement request)
        {
            int page = Math.Max(1, (int)Number(request, "ListPg")), perPage = (int)Number(request, "PerPg");
            return vehicles.Skip((page - 1) * perPage).Take(perPage);
        }

        /// <summary>
        /// The monthly payment, to the cent. Lease: depreciation plus the rent charge on cap cost and
        /// residual. Finance: the annuity on the cap cost less the residual's present value (a balloon).
        /// </summary>
        static decimal Payment(int term, decimal capCost, decimal residual, decimal rate, bool finance)
        {
            if (!finance)
                return Math.Round((capCost - residual) / term + (capCost + residual) * rate / 2400, 2, MidpointRounding.AwayFromZero);
            double r = (double)rate / 1200, growth = Math.Pow(1 + r, term);
            return Math.Round((decimal)(((double)capCost - (double)residual / growth) * r / (1 - 1 / growth)), 2, MidpointRounding.AwayFromZero);
        }
    }
}
