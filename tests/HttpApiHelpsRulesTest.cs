/*
 * Checks request signing and auth bodies in HttpApiHelps. Sign and GetParamSrc are called on plain
 * tables with a fixed nonce. GetAuthBody's output is opened by Open, which decodes it, pulls out
 * sign and nonce and re-signs the remaining fields. Each auth test therefore also proves the
 * signature covers exactly those fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using NetEarnSDK;
using Xunit;

public class HttpApiHelpsRulesTest
{
    /// <summary>
    /// The nonce is fixed so that signatures from separate calls can be compared.
    /// </summary>
    private const string Nonce = "abCD1700000000000";

    private static Hashtable Table(string key, object value)
    {
        Hashtable t = new Hashtable();
        t.Add(key, value);
        return t;
    }

    private static string Sign(string key, object value)
    {
        return HttpApiHelps.Sign(Table(key, value), Nonce);
    }

    [Fact]
    public void SignSortsKeysNormalisesValuesAndRejectsEmptyOrUnknownValues()
    {
        string src = HttpApiHelps.GetParamSrc(new Dictionary<string, string> { { "type", "1" }, { "code", "7" }, { "app_pkg", "p" } }, Nonce);
        // Keys are sorted as app_pkg, code, type, each followed by its value, then the nonce.
        // StartsWith allows more text after it.
        Assert.StartsWith("app_pkgpcode7type1" + Nonce, src);
        Hashtable ba = new Hashtable { { "b", "2" }, { "a", "1" } };
        Hashtable ab = new Hashtable { { "a", "1" }, { "b", "2" } };
        Assert.Equal(HttpApiHelps.Sign(ab, Nonce), HttpApiHelps.Sign(ba, Nonce));
        Assert.NotEqual(HttpApiHelps.Sign(ab, Nonce), HttpApiHelps.Sign(new Hashtable { { "a", "2" }, { "b", "1" } }, Nonce));
        Assert.Matches("^[0-9A-F]{32}$", HttpApiHelps.Sign(ab, Nonce));

        // Numbers sign as their decimal text, an ArrayList as a JSON array and a Hashtable as a
        // JSON object, so each pair below must match.
        Assert.Equal(Sign("n", "5"), Sign("n", 5));
        Assert.Equal(Sign("n", "1.5"), Sign("n", 1.5));
        Assert.Equal(Sign("n", "0.5"), Sign("n", 0.5f));
        Assert.Equal(Sign("n", "[1,2]"), Sign("n", new ArrayList { 1, 2 }));
        Assert.Equal(Sign("n", "{\"k\":\"v\"}"), Sign("n", Table("k", "v")));
        Assert.NotEqual(Sign("n", "5"), HttpApiHelps.Sign(Table("n", "5"), Nonce + "x"));

        // Assert.Throws needs exactly System.Exception. An empty string, null, a bool and a long
        // are all refused.
        Assert.Throws<Exception>(() => Sign("n", ""));
        Assert.Throws<Exception>(() => Sign("n", null));
        Assert.Throws<Exception>(() => Sign("n", true));
        Assert.Throws<Exception>(() => Sign("n", 5L));
    }

    private static Hashtable Open(byte[] body)
    {
        string sent = Encoding.UTF8.GetString(body);
        // The raw body must not show a type key, so it is not sent as plain JSON.
        Assert.DoesNotContain("\"type\"", sent);
        Hashtable table = (Hashtable)MiniJSON.jsonDecode(Chicken.ChickenEat(sent));
        string sign = (string)table["sign"];
        string nonce = (string)table["nonce"];
        table.Remove("sign");
        table.Remove("nonce");
        Assert.Equal(sign, HttpApiHelps.Sign(table, nonce));
        return table;
    }

    [Fact]
    public void AuthBodyIsSignedThenEncryptedWithDefaultsPerLoginType()
    {
        Hashtable wechat = new Hashtable { { "openid", "o1" }, { "unionid", "u1" }, { "nickname", "微信玩家" }, { "headimgurl", "" } };
        Hashtable body = Open(HttpApiHelps.GetAuthBody(wechat, HttpApiHelps.AuthType.Wechat));
        Assert.Equal("1", body["type"]);
        Assert.Equal("o1", body["openid"]);
        Assert.Equal("u1", body["unionid"]);
        Assert.Equal("微信玩家", body["nickname"]);
        // An empty headimgurl is replaced by a default image link.
        Assert.Equal("http://assets.example/headimg.jpg", body["headimgurl"]);
        Assert.Equal("android", body["os_name"]);
        Assert.False(body.ContainsKey("deviceid"));

        Hashtable unnamed = new Hashtable { { "openid", "o2" }, { "unionid", "u2" }, { "nickname", "" } };
        // An empty nickname is sent as None.
        Assert.Equal("None", Open(HttpApiHelps.GetAuthBody(unnamed, HttpApiHelps.AuthType.Wechat))["nickname"]);

        Hashtable visitor = new Hashtable { { "deviceid", "dev1" }, { "headimgurl", "http://avatar.example/h.png" } };
        body = Open(HttpApiHelps.GetAuthBody(visitor, HttpApiHelps.AuthType.Visitor));
        Assert.Equal("0", body["type"]);
        Assert.Equal("dev1", body["deviceid"]);
        Assert.Equal("http://avatar.example/h.png", body["headimgurl"]);
        // Visitor bodies carry type 0 and the given avatar link, with no openid, unionid or
        // nickname.
        Assert.False(body.ContainsKey("openid") || body.ContainsKey("unionid") || body.ContainsKey("nickname"));
    }
}
