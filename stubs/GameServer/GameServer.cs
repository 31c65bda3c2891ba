// Stand-in for the game's server (the lobby and play APIs under http://.../svarog/api/ and the error report
// php_scripts/errorreport.php): a small HTTP server on this machine that the client reaches as its http_proxy. Each
// answer is computed by the project's own server classes (PlayerServer, ShopServer, RewardServer, PlayServer), called as
// LocalLobbyAPI and CampaignLocalPlayAPI call them, and is written as the JSON that the client's WebRequest reads: JsonFx
// with "__type" hints, enums as ints.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using com.cyvonex.Server;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.RequestResults.App;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.UserProfile;
using com.cyvonex.Shared.Types.Wallet;
using Pathfinding.Serialization.JsonFx;

public sealed class GameServer : LocalServer
{
    // Its Url is the proxy URL to give the client (its http_proxy)
    GameServer(int port) : base(port)
    {
        // A proxy is asked for other hosts' URLs (games.example, ...), so every host name is answered
        Listener.Prefixes.Add("http://*:" + port + "/");
    }

    /// <summary>Starts serving on the port, one request at a time (the server classes are not thread-safe)</summary>
    public static GameServer Start(int port)
    {
        var server = new GameServer(port);
        server.Listen();
        return server;
    }

    protected override void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        string name = path.Substring(path.LastIndexOf('/') + 1);
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            body = reader.ReadToEnd();
        Console.WriteLine("GameServer: " + request.HttpMethod + " " + request.RawUrl);

        object answer = null;
        int status = 200;
        try
        {
            if (path.EndsWith("/api/lobby/" + name)) answer = Lobby(name, request.QueryString, App(request.Headers["X-App"]));
            else if (path.EndsWith("/api/play/" + name)) answer = Play(name, request.QueryString, body);
            else if (name == "errorreport.php") Console.WriteLine("GameServer: error report: " + WebUtility.UrlDecode(body));
            else status = 404;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("GameServer: " + path + " failed: " + ex);
            status = 500;
        }

        var json = new StringBuilder();
        if (answer != null) new JsonWriter(json, new JsonWriterSettings { TypeHintName = "__type" }).Write(answer);
        Write(context, status, "application/json; charset=utf-8", json.ToString());
    }

    static ApplicationType App(string header)
    {
        return (ApplicationType)Enum.Parse(typeof(ApplicationType), header);
    }

    /// <summary>The lobby calls of RemoteLobbyAPI, answered as LocalLobbyAPI answers them</summary>
    static object Lobby(string name, NameValueCollection q, ApplicationType app)
    {
        string player = q["player"];
        switch (name)
        {
            case "getappsettings": return PlayerServer.Instance.GetAppSettingsDTO(app);
            case "canstartgame": return new CanStartGameResult(RequestStatus.Success);
            case "join": return PlayerServer.Instance.PlayerJoin(app, (ProfileProviderType)int.Parse(q["provider"]), q["id"], q["name"], q["token"]);
            case "initpurchase": return ShopServer.Instance.InitPurchase(player, app, q["itm"], (Currency)int.Parse(q["curr"]), (PaymentGatewayType)int.Parse(q["gtw"]));
            case "finalizepurchase": return ShopServer.Instance.FinalizePurchase(player, q["purchase"]);
            case "opensurprise": return PlayerServer.Instance.OpenSurpriseContainer(player, q["itm"]);
            case "sell": return PlayerServer.Instance.SellItem(player, q["itm"], (Currency)int.Parse(q["curr"]));
            case "equip": return PlayerServer.Instance.Equip(player, q["itm"]);
            case "upgradeskill": return PlayerServer.Instance.UpgradeSkill(player, (SkillType)int.Parse(q["skill"]), (Currency)int.Parse(q["curr"]));
            case "upgradeability": return PlayerServer.Instance.UpgradeAbility(player, (AbilityType)int.Parse(q["ability"]), (Currency)int.Parse(q["curr"]));
            case "assignability": return PlayerServer.Instance.AssignAbility(player, q["slot"], (AbilityType)int.Parse(q["ability"]));
            case "claimrewards": return RewardServer.Instance.ClaimAllRewards(player);
            case "checkequiplimit": return PlayerServer.Instance.IsItemEquipLimitReached(player, q["itm"]);
            case "starttutorial": PlayerServer.Instance.StartTutorial(player, q["tut"]); return null;
            case "completetutorial": PlayerServer.Instance.CompleteTutorial(player, q["tut"]); return null;
            case "starttutorialstep": PlayerServer.Instance.StartStep(player, q["tut"], q["step"]); return null;
            case "completetutorialstep": PlayerServer.Instance.CompleteStep(player, q["tut"], q["step"]); return null;
            case "skiptutorials": PlayerServer.Instance.SkipTutorials(player); return null;
        }
        throw new ArgumentException("no lobby call " + name);
    }

    /// <summary>The body that CampaignRemotePlayAPI posts to saveplaydata</summary>
    class PlayDataToSave
    {
        public InGamePlayerDTO player;
        public List<InGameLootItemDTO> collectedItems;
    }

    /// <summary>The play calls of CampaignRemotePlayAPI, answered as CampaignLocalPlayAPI answers them</summary>
    static object Play(string name, NameValueCollection q, string body)
    {
        switch (name)
        {
            case "requestlevelplay": return PlayServer.Instance.RequestLevelPlay(q["player"], q["lvl"], (PlayDifficulty)int.Parse(q["diff"]));
            case "saveplaydata":
                var data = (PlayDataToSave)new JsonReader(body, new JsonReaderSettings { TypeHintName = "__type" }).Read(typeof(PlayDataToSave));
                return PlayServer.Instance.SavePlayData(data.player, data.collectedItems.ToArray());
        }
        throw new ArgumentException("no play call " + name);
    }

    /// <summary>GameServer PORT — serves until Ctrl+C</summary>
    public static int Main(string[] args)
    {
        return Run(args, "GameServer PORT", (port, rest) => Start(port),
            url => "Serving the game's server on " + url + " (set http_proxy=" + url + " and no_proxy=localhost,127.0.0.1)");
    }
}
