using System.Web;

namespace VALVAVAN.ERG.Logic.Formatters
{
    /// <summary>
    /// Wraps the HTML that the formatters build into a page the browser control can show.
    /// </summary>
    public class HtmlFormatter
    {
        private const string PAGE = @"<!DOCTYPE html>
<html>
<head>
<meta charset=""utf-8"">
<meta http-equiv=""X-UA-Compatible"" content=""IE=edge"">
<title>{0}</title>
<style>
body {{ font-family: Segoe UI, Arial, sans-serif; font-size: 10pt; }}
table {{ border-collapse: collapse; }}
th, td {{ border: 1px solid #999; padding: 2px 4px; }}
.green-header {{ background-color: #d5ead5; padding: 2px 4px; }}
</style>
</head>
<body class=""{1}"">
{2}
</body>
</html>";

        /// <summary>
        /// A whole page with the title and body class given around the snippet.
        /// </summary>
        public static string FormatSnippet(string title, string htmlSnippet, string bodyClass)
        {
            return string.Format(PAGE, HttpUtility.HtmlEncode(title), HttpUtility.HtmlAttributeEncode(bodyClass), htmlSnippet);
        }
    }
}
