/*
 * Checks the JSON helpers: ToJson output with default settings, a round trip through
 * JSONSerializer, and the length and alphabet of RandomString. It also checks that
 * WebBrowserScriptManager's three callback methods each raise the matching event with the manager
 * as sender.
 */
using System.Collections.Generic;
using dorvaRel.Helpers;
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using Xunit;

namespace HelpersTests;

public class JsonTests
{
    [Fact]
    public void ToJson_UsesDefaultSettings()
    {
        // Default settings keep null members, escape quotes, and leave non-ASCII letters such as ł
        // unescaped; a null object serialises as "null".
        Assert.Equal("{\"Id\":1,\"Nazwa\":\"Zapłata \\\"FV\\\"\",\"Opis\":null}", new { Id = 1, Nazwa = "Zapłata \"FV\"", Opis = (string)null }.ToJson());
        Assert.Equal("null", ((object)null).ToJson());
    }

    [Fact]
    public void Deserialize_ReadsWhatToJsonWrote()
    {
        var list = new List<SerializableKeyValuePair> { new SerializableKeyValuePair { Key = "shopId", Value = "12" } };
        var json = list.ToJson();
        Assert.Equal("[{\"Key\":\"shopId\",\"Value\":\"12\"}]", json);
        var back = JSONSerializer.Deserialize<List<SerializableKeyValuePair>>(json);
        Assert.Equal(("shopId", "12"), (back[0].Key, back[0].Value));
    }

    [Fact]
    public void RandomString_HasLengthOfLettersAndDigits()
    {
        var s = UseFullMethods.RandomString(3000);
        // A long string tests many characters against the allowed alphabet; a length of 0 gives an
        // empty string.
        Assert.Matches("^[a-zA-Z0-9]{3000}$", s);
        Assert.Equal("", UseFullMethods.RandomString(0));
    }
}

public class WebBrowserScriptManagerTests
{
    [Fact]
    public void Callbacks_RaiseTheirEvents()
    {
        var m = new WebBrowserScriptManager();
        var got = new List<string>();
        // Each entry records whether the sender was the manager, which event fired, and the URL
        // and body, so the single list also shows the order.
        m.AjaxReqSent += (s, e) => got.Add((s == m) + " sent " + e.URL + " " + e.Body);
        m.AjaxReqCompleted += (s, e) => got.Add((s == m) + " ajax " + e.URL + " " + e.Body);
        m.FetchReqCompleted += (s, e) => got.Add((s == m) + " fetch " + e.URL + " " + e.Body);
        m.OnAjaxReqSent("/a", "q");
        m.OnAjaxReqCompleted("/b", "{}");
        m.OnFetchReqCompleted("/c", "[]");
        Assert.Equal(new[] { "True sent /a q", "True ajax /b {}", "True fetch /c []" }, got);
    }
}
