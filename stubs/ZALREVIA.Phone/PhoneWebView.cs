// Stand-in for Android's WebView: a minimal browser that fetches the page of the WebView's Source over HTTP
// (one cookie jar for the phone), follows redirects itself, raising the WebView's Navigating and Navigated
// events at each hop as the platform does, and shows the page's title, text, links and form buttons.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ZALREVIA.Phone;

class PhoneWebView(IMauiContext context) : PhoneHandler(context), IWebViewDelegate
{
    /// <summary>
    /// One static client and cookie jar serve every web view, so cookies set by one page are sent
    /// by all of them.
    /// </summary>
    static readonly HttpClient Http = new(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });

    /// <summary>
    /// No JavaScript runs and no CSS applies: this regex only splits the page into text, links,
    /// forms and their inputs and buttons.
    /// </summary>
    static readonly Regex Token = new(
        @"<(?<skip>script|style|head)\b.*?</\k<skip>>|<a\b(?<a>[^>]*)>(?<text>.*?)</a>|<form\b(?<form>[^>]*)>|<button\b(?<button>[^>]*)>(?<text>.*?)</button>"
        + @"|<input\b(?<input>[^>]*)>|<(?<block>/?(?:p|div|h\d|li|ul|ol|br|tr|table|form|section|header|footer)\b)[^>]*>|<[^>]*>",
        RegexOptions.Singleline | RegexOptions.IgnoreCase);

    /// <summary>A link or form button of the shown page; <paramref name="Fields"/> is its form's data, or null for a link.</summary>
    public record Link(PhoneWebView Browser, string Text, HttpMethod Method, Uri Url, List<KeyValuePair<string, string>> Fields)
    {
        public void Follow() => _ = Browser.Open(Method, Url, Fields);
    }

    int navigation;

    /// <summary>The address of the shown page (or the one being loaded).</summary>
    public string Url { get; private set; }
    public string Title { get; private set; }

    /// <summary>The page in order: text lines and <see cref="Link"/>s.</summary>
    public List<object> Parts { get; private set; } = new();

    public override void SetVirtualView(IElement view)
    {
        base.SetVirtualView(view);
        UpdateValue(nameof(IWebView.Source));
    }

    public override void UpdateValue(string property)
    {
        if (property == nameof(IWebView.Source)) (VirtualView as IWebView)?.Source?.Load(this);
    }

    public void LoadUrl(string url)
    {
        if (url != null && url != Url && Uri.TryCreate(url, UriKind.Absolute, out var uri)) _ = Open(HttpMethod.Get, uri, null);
    }

    public void LoadHtml(string html, string baseUrl) => Show(Uri.TryCreate(baseUrl, UriKind.Absolute, out var b) ? b : null, html, "text/html");

    /// <summary>Goes to an address, hop by hop: Navigating (a handler may cancel it), the request, Navigated; then the redirect's hop.</summary>
    async Task Open(HttpMethod method, Uri url, List<KeyValuePair<string, string>> fields)
    {
        var mine = ++navigation;
        // Redirects are followed for at most 20 hops; beyond that the method returns without
        // raising Navigated.
        for (int hop = 0; hop < 20 && VirtualView is IWebView web; hop++)
        {
            if (method == HttpMethod.Get && fields != null)
                url = new UriBuilder(url) { Query = Encoded(fields) }.Uri;
            if (web.Navigating(WebNavigationEvent.NewPage, url.ToString()) || mine != navigation) return;
            Url = url.ToString();
            Parts = new() { "(loading)" };
            try
            {
                using var request = new HttpRequestMessage(method, url);
                if (method != HttpMethod.Get && fields != null) request.Content = new FormUrlEncodedContent(fields);
                using var response = await Http.SendAsync(request);
                var body = await response.Content.ReadAsStringAsync();
                if (mine != navigation) return;
                var status = (int)response.StatusCode;
                if (status is >= 300 and < 400 && response.Headers.Location is { } next)
                {
                    Parts = new();
                    web.Navigated(WebNavigationEvent.NewPage, url.ToString(), WebNavigationResult.Success);
                    if (status is not (307 or 308)) (method, fields) = (HttpMethod.Get, null);
                    url = new Uri(url, next);
                    continue;
                }
                Show(url, body, response.Content.Headers.ContentType?.MediaType);
                if (!response.IsSuccessStatusCode) Parts.Insert(0, $"(HTTP {status})");
                web.Navigated(WebNavigationEvent.NewPage, url.ToString(), WebNavigationResult.Success);
            }
            catch (Exception e) when (mine == navigation)
            {
                Title = null;
                Parts = new() { $"(the page cannot be opened: {e.Message})" };
                web.Navigated(WebNavigationEvent.NewPage, url.ToString(), WebNavigationResult.Failure);
            }
            return;
        }
    }

    static string Encoded(List<KeyValuePair<string, string>> fields) =>
        string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")));

    /// <summary>Reads the page as text lines, links and form buttons (a regex reading, enough for the stand-in's own pages).</summary>
    void Show(Uri url, string body, string type)
    {
        Parts = new();
        Title = null;
        if (type != "text/html")
        {
            Parts.AddRange(body.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
            return;
        }
        Title = Text(Regex.Match(body, "<title[^>]*>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value);
        var line = new StringBuilder();
        (HttpMethod Method, Uri Action, List<KeyValuePair<string, string>> Fields) form = default;
        int at = 0;
        void Flush()
        {
            if (Text(line.ToString()) is { Length: > 0 } t) Parts.Add(t);
            line.Clear();
        }
        foreach (Match m in Token.Matches(body))
        {
            line.Append(body, at, m.Index - at);
            at = m.Index + m.Length;
            if (m.Groups["block"].Success) Flush();
            else if (m.Groups["a"].Success && Attr(m.Groups["a"].Value, "href") is { } href && !href.StartsWith('#') && !href.StartsWith("javascript:"))
            {
                Flush();
                Parts.Add(new Link(this, Text(m.Groups["text"].Value), HttpMethod.Get, new Uri(url, href), null));
            }
            else if (m.Groups["form"].Success)
            {
                Flush();
                var a = m.Groups["form"].Value;
                form = (Attr(a, "method")?.ToUpperInvariant() == "POST" ? HttpMethod.Post : HttpMethod.Get, new Uri(url, Attr(a, "action") ?? ""), new());
            }
            else if (form.Fields != null && (m.Groups["input"].Success || m.Groups["button"].Success))
            {
                var a = m.Groups["input"].Success ? m.Groups["input"].Value : m.Groups["button"].Value;
                var kind = Attr(a, "type")?.ToLowerInvariant() ?? (m.Groups["button"].Success ? "submit" : "text");
                var name = Attr(a, "name");
                if (kind == "submit")
                {
                    Flush();
                    var fields = form.Fields;
                    if (name != null) fields = fields.Append(new(name, Attr(a, "value") ?? "")).ToList();
                    Parts.Add(new Link(this, m.Groups["button"].Success ? Text(m.Groups["text"].Value) : Attr(a, "value") ?? "Submit", form.Method, form.Action, fields));
                }
                else if (name != null && (kind is not ("checkbox" or "radio") || Regex.IsMatch(a, @"\bchecked\b")))
                    form.Fields.Add(new(name, Attr(a, "value") ?? ""));
            }
        }
        line.Append(body, at, body.Length - at);
        Flush();
    }

    static string Attr(string attributes, string name) =>
        Regex.Match(attributes, $@"\b{name}\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase) is { Success: true } m
            ? WebUtility.HtmlDecode(m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value) : null;

    static string Text(string html) => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")), @"\s+", " ").Trim();
}
