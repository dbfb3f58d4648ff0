// Stand-in for the app's backend API (every path of UrlHelper that the scripts call) and for WeChat's
// /sns/userinfo, on 127.0.0.1. Not the real backend: users (with their sessions, WeChat bindings and
// read messages) and play counts are kept in a JSON state file, written when they change and read at
// start; SMS codes live in memory; courses, characters, messages, set-up texts and the phone number
// come from data.json. SMS codes are printed on the console instead of being sent.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

public class StubServer
{
    const string Success = "1001", UserNameOrPwdError = "1002", ParaError = "1003", NotFoundUser = "1004",
        ChongFuZhuCe = "1006", GaiShouJiHaoWeiZhuCe = "1011", DuanXinChaoGuoShangXian = "1013",
        VeriCodeIsEmpty = "1015", VeriCodeTimeout = "1016", VeriCodeError = "1017", UserNotRegister = "1029";
    const string CodeSent = "发送验证码成功，请查看手机短信！";
    const int CodesPerPhone = 5;

    class User
    {
        public string Id, Phone, Pwd, NickName, HeadImg = "", LastLoginId, WxIdentity, CreateTime;
        public HashSet<string> Read = new HashSet<string>();
    }

    record Code(string Value, DateTime Sent);

    /// <summary>What the server keeps across restarts.</summary>
    record State(List<User> Users, Dictionary<string, int> Plays);

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true };

    readonly JsonObject data;
    readonly TextWriter log;
    readonly TimeSpan codeLifetime;
    readonly HttpListener listener = new HttpListener();
    readonly List<User> users = new List<User>();
    readonly Dictionary<string, Code> codes = new Dictionary<string, Code>();
    readonly Dictionary<string, int> codeCounts = new Dictionary<string, int>();
    readonly Dictionary<string, int> plays = new Dictionary<string, int>();
    readonly Random random = new Random();
    readonly byte[] blankPng;
    readonly string stateFile;
    string baseUrl, savedState;

    public StubServer(string dataFile, TextWriter log, TimeSpan codeLifetime, string stateFile = null)
    {
        data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
        blankPng = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "blank.png"));
        this.log = log;
        this.codeLifetime = codeLifetime;
        this.stateFile = stateFile;
        if (stateFile == null || !File.Exists(stateFile)) return;
        var state = JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile), json);
        users.AddRange(state.Users);
        plays = state.Plays;
    }

    /// <summary>Writes the users and play counts to the state file when they have changed.</summary>
    void Save()
    {
        if (stateFile == null) return;
        string state = JsonSerializer.Serialize(new State(users, plays), json);
        if (state == savedState) return;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stateFile)));
        File.WriteAllText(stateFile, savedState = state);
    }

    public void Start(int port)
    {
        baseUrl = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        log.WriteLine("server stand-in listening on " + baseUrl);
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            try
            {
                Handle(context);
                Save();
            }
            catch (Exception e)
            {
                log.WriteLine("error: " + e.Message);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }
    }

    void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath;
        if (path.StartsWith("/img/") && path.EndsWith(".png"))
        {
            Send(context, blankPng, "image/png");
            return;
        }
        JsonObject body = null;
        if (request.HasEntityBody)
        {
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            body = JsonNode.Parse(text) as JsonObject;
        }
        body ??= new JsonObject();
        object reply = Route(path.ToLowerInvariant(), body, request.QueryString);
        if (reply == null)
        {
            context.Response.StatusCode = 404;
            return;
        }
        Send(context, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, json)), "application/json; charset=utf-8");
    }

    static void Send(HttpListenerContext context, byte[] bytes, string type)
    {
        context.Response.ContentType = type;
        context.Response.OutputStream.Write(bytes);
    }

    object Route(string path, JsonObject b, System.Collections.Specialized.NameValueCollection query)
    {
        switch (path)
        {
            case "/api/v1/loginandregist/getyzm": return Getyzm(S(b, "userName"), S(b, "type"));
            case "/api/v1/loginandregist/register": return Register(b);
            case "/api/v1/loginandregist/login": return Login(S(b, "userName"), S(b, "pwd"));
            case "/api/v1/loginandregist/resetnewpwd": return ResetNewPwd(S(b, "userName"), S(b, "newPwd"), S(b, "yzm"));
            case "/api/v1/loginandregist/loginfastnew": return LoginFastNew(S(b, "identity"));
            case "/api/v1/loginandregist/bindmobile": return BindMobile(b);
            case "/api/v1/user/userinfoedit": return Edit(b, S(b, "nickName"), S(b, "headImg"));
            case "/api/v1/user/updateheadimg": return Edit(b, null, S(b, "headImg"));
            case "/api/v1/kecheng/kechenglist": return KeChengList(b);
            case "/api/v1/ziku/zikulist": return ZiKuList(b);
            case "/api/v1/ziku/zikuinfo": return ZiKuInfo(S(b, "id"));
            case "/api/v1/ziku/zikubofangliang": return ZiKuBoFangLiang(query["id"]);
            case "/api/v1/user/messagelist": return MessageList(b, "SystemMessages");
            case "/api/v1/user/ordermessagelist": return MessageList(b, "OrderMessages");
            case "/api/v1/user/messagedetail": return MessageDetail(b);
            case "/api/v1/order/orderpay": return OrderPay(S(b, "orderRecId"), S(b, "paytype"));
            case "/api/v1/systemsetups/systemsetupinfo": return SetUpInfo(S(b, "type"));
            case "/api/v1/user/officialphone": return Reply(Success, new { Id = "1", Phone = (string)data["OfficialPhone"], CreateTime = "" });
            case "/sns/userinfo": return WxUserInfo(query["access_token"], query["openid"]);
            default: return null;
        }
    }

    static string S(JsonObject b, string key)
    {
        var node = b[key];
        return node == null ? null : node.GetValueKind() == JsonValueKind.String ? (string)node : node.ToJsonString();
    }

    static object Reply(string message, object data = null, int total = 0)
    {
        return new { Total = total, Flag = message == Success, Message = message, Data = data, StateCode = message };
    }

    static object Fail(string message) { return Reply(message); }

    object Getyzm(string phone, string type)
    {
        var user = users.FirstOrDefault(u => u.Phone == phone);
        if (string.IsNullOrEmpty(phone)) return Fail(ParaError);
        if (type == "regist" && user != null) return Fail(ChongFuZhuCe);
        if (type == "findpwd" && user == null) return Fail(GaiShouJiHaoWeiZhuCe);
        if (type == "BindMobile" && user?.WxIdentity != null) return Fail(ChongFuZhuCe);
        string key = phone + "/" + type;
        codeCounts.TryGetValue(key, out int count);
        if (count >= CodesPerPhone) return Fail(DuanXinChaoGuoShangXian);
        codeCounts[key] = count + 1;
        string code = random.Next(0, 1000000).ToString("D6");
        codes[key] = new Code(code, DateTime.UtcNow);
        log.WriteLine("SMS " + phone + " " + type + ": " + code);
        return Fail(CodeSent);
    }

    /// <summary>Null when the code is right and still valid; the reply code otherwise. A used code is gone.</summary>
    string CheckCode(string phone, string type, string yzm)
    {
        if (string.IsNullOrEmpty(yzm)) return VeriCodeIsEmpty;
        if (!Regex.IsMatch(yzm, @"^\d{6}$")) return ParaError;
        string key = phone + "/" + type;
        if (!codes.TryGetValue(key, out var code) || code.Value != yzm) return VeriCodeError;
        if (DateTime.UtcNow - code.Sent > codeLifetime) return VeriCodeTimeout;
        codes.Remove(key);
        return null;
    }

    User NewUser(string phone, string nickName, string headImg)
    {
        var user = new User { Id = (users.Count + 1).ToString(), Phone = phone, NickName = nickName ?? "", HeadImg = headImg ?? "", CreateTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") };
        users.Add(user);
        return user;
    }

    object Register(JsonObject b)
    {
        string phone = S(b, "Phone");
        if (users.Any(u => u.Phone == phone)) return Fail(ChongFuZhuCe);
        string error = CheckCode(phone, "regist", S(b, "yzm"));
        if (error != null) return Fail(error);
        var user = NewUser(phone, S(b, "nickName"), "");
        user.Pwd = S(b, "pwd");
        return Reply(Success, new { UserId = user.Id, LastLoginId = NewSession(user) });
    }

    static string NewSession(User user) { return user.LastLoginId = Guid.NewGuid().ToString("N"); }

    static object UserData(User user)
    {
        return new { State = "1", user.Id, UserName = user.Phone, user.HeadImg, user.NickName, Sex = "", user.Phone, user.LastLoginId, user.CreateTime };
    }

    object Login(string phone, string pwd)
    {
        var user = users.FirstOrDefault(u => u.Phone == phone);
        if (user == null) return Fail(NotFoundUser);
        if (user.Pwd == null) return Fail(UserNotRegister);
        if (user.Pwd != pwd) return Fail(UserNameOrPwdError);
        NewSession(user);
        return Reply(Success, UserData(user));
    }

    object ResetNewPwd(string phone, string pwd, string yzm)
    {
        if (string.IsNullOrEmpty(yzm)) return Fail(VeriCodeIsEmpty);
        var user = users.FirstOrDefault(u => u.Phone == phone);
        if (user == null) return Fail(GaiShouJiHaoWeiZhuCe);
        string error = CheckCode(phone, "findpwd", yzm);
        if (error != null) return Fail(error);
        user.Pwd = pwd;
        return Fail("密码设置成功");
    }

    object LoginFastNew(string identity)
    {
        var user = users.FirstOrDefault(u => u.WxIdentity != null && u.WxIdentity == identity);
        if (user == null) return Reply(Success);
        NewSession(user);
        return Reply(Success, UserData(user));
    }

    object BindMobile(JsonObject b)
    {
        string phone = S(b, "phone"), identity = S(b, "identity");
        string error = CheckCode(phone, "BindMobile", S(b, "yzm"));
        if (error != null) return Fail(error);
        var user = users.FirstOrDefault(u => u.Phone == phone);
        if (string.IsNullOrEmpty(identity) || users.Any(u => u.WxIdentity == identity) || user?.WxIdentity != null) return Fail(ChongFuZhuCe);
        user ??= NewUser(phone, S(b, "nickName"), S(b, "headImg"));
        user.WxIdentity = identity;
        NewSession(user);
        return Reply(Success, UserData(user));
    }

    /// <summary>The user whose id and current session the request carries.</summary>
    User Session(JsonObject b)
    {
        return users.FirstOrDefault(u => u.Id == S(b, "userId") && u.LastLoginId != null && u.LastLoginId == S(b, "lastLoginId"));
    }

    object Edit(JsonObject b, string nickName, string headImg)
    {
        var user = nickName == null ? users.FirstOrDefault(u => u.Id == S(b, "userId")) : Session(b);
        if (user == null) return Fail(ParaError);
        if (nickName != null) user.NickName = nickName;
        if (!string.IsNullOrEmpty(headImg)) user.HeadImg = headImg;
        return Reply(Success);
    }

    object KeChengList(JsonObject b)
    {
        if (Session(b) == null) return Fail(ParaError);
        var list = data["Courses"].AsArray().Where(c => (string)c["FenLei"] == S(b, "fenlei")).Select(c => c.DeepClone()).ToList();
        return Reply(Success, Page(list, b), list.Count);
    }

    static List<JsonNode> Page(List<JsonNode> list, JsonObject b)
    {
        int index = (int?)b["page"]?["PageIndex"] ?? 1, size = (int?)b["page"]?["PageSize"] ?? 1;
        return list.Skip((index - 1) * size).Take(size).ToList();
    }

    JsonNode Character(JsonNode c)
    {
        var copy = c.DeepClone();
        plays.TryGetValue((string)c["Id"], out int count);
        copy["BoFangShuLiang"] = count;
        return copy;
    }

    object ZiKuList(JsonObject b)
    {
        string hanzi = S(b, "hanzi") ?? "";
        var list = data["Characters"].AsArray().Where(c => hanzi == "" || ((string)c["JianTiZi"] + (string)c["FanTiZi"] + (string)c["PinYin"]).Contains(hanzi))
            .Select(Character).ToList();
        return Reply(Success, Page(list, b), list.Count);
    }

    object ZiKuInfo(string id)
    {
        var c = data["Characters"].AsArray().FirstOrDefault(x => (string)x["Id"] == id);
        return c == null ? Fail(ParaError) : Reply(Success, Character(c), 1);
    }

    object ZiKuBoFangLiang(string id)
    {
        if (!data["Characters"].AsArray().Any(x => (string)x["Id"] == id)) return Fail(ParaError);
        plays[id] = plays.GetValueOrDefault(id) + 1;
        return Reply(Success);
    }

    object MessageList(JsonObject b, string kind)
    {
        var user = Session(b);
        if (user == null) return Fail(ParaError);
        var list = data[kind].AsArray().Where(m => m["Phone"] == null || (string)m["Phone"] == user.Phone).Select(m =>
        {
            var copy = m.DeepClone().AsObject();
            copy.Remove("Phone");
            copy["MessagesId"] = copy["Id"]?.DeepClone();
            copy["IsRead"] = user.Read.Contains((string)m["Id"]) ? 1 : 0;
            return (JsonNode)copy;
        }).ToList();
        var page = Page(list, b);
        return new { Total = list.Count, Flag = true, Message = (string)null, Data = page, StateCode = Success };
    }

    object MessageDetail(JsonObject b)
    {
        var user = Session(b);
        if (user == null) return Fail(ParaError);
        user.Read.Add(S(b, "messageId"));
        return Reply(Success);
    }

    object OrderPay(string orderRecId, string payType)
    {
        if (string.IsNullOrEmpty(orderRecId)) return Fail(ParaError);
        string nonce = Guid.NewGuid().ToString("N").Substring(0, 16);
        string stamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        // appid and partnerid are fixed values, prepayid is built locally, and sign is the
        // uppercase hex MD5 of the order id, nonce and timestamp alone; WeChat Pay's app sign
        // instead covers appid, partnerid, prepayid, package, noncestr and timestamp sorted by
        // name, with the merchant key appended.
        return Reply(Success, new
        {
            appid = "wx-stub-app",
            partnerid = "1900000001",
            prepayid = "prepay-" + orderRecId,
            package = "Sign=WXPay",
            noncestr = nonce,
            timestamp = stamp,
            sign = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(orderRecId + nonce + stamp))),
            orderinfo = "order=" + orderRecId + "&paytype=" + payType + "&timestamp=" + stamp,
        });
    }

    object SetUpInfo(string type)
    {
        var info = type == null ? null : data["SetUpInfo"][type];
        if (info == null) return Fail(ParaError);
        var copy = info.DeepClone().AsObject();
        copy["Id"] = type;
        copy["type"] = type;
        copy["Img"] = "";
        return Reply(Success, copy);
    }

    object WxUserInfo(string token, string openId)
    {
        // Only the token "token-" followed by the openid passes here, and any openid is accepted
        // with it; WeChat instead checks tokens it issued itself, though it also answers errcode
        // 40001 for an invalid one.
        if (string.IsNullOrEmpty(openId) || token != "token-" + openId) return new { errcode = 40001, errmsg = "invalid credential, access_token is invalid" };
        // The reply lacks the province, city, country, privilege and unionid fields that WeChat's
        // userinfo reply carries, and the nickname is built from the openid's last four
        // characters, so "wx-openid-0001" becomes "微信用户0001".
        return new { openid = openId, nickname = "微信用户" + openId.Substring(Math.Max(0, openId.Length - 4)), sex = 0, headimgurl = baseUrl + "/img/touxiang_02.png" };
    }
}
