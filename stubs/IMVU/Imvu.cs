// Stand-in for the IMVU Unity SDK's connection, user, player and purchase models (Imvu, ConnectionModel,
// UserModel, UserInfo, PlayerModel, Transaction*): connecting answers with a local user; no purchase is
// ever authorised (the transaction list is empty). No network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IMVU
{
    public static class Imvu
    {
        public static bool connected { get; private set; }

        public static Promise<ConnectionModel> Connect(bool silent)
        {
            connected = true;
            Debug.Log("IMVU: connected (local user)");
            return Promise<ConnectionModel>.Resolved(new ConnectionModel());
        }

        public static void Disconnect()
        {
            connected = false;
            Debug.Log("IMVU: disconnected");
        }
    }

    public class ConnectionModel
    {
        public Promise<UserModel> GetUser()
        {
            var info = new UserInfo { id = "imvu-local-user", username = "LocalUser", thumbnailUrl = new Uri("file:///imvu/local-user/thumbnail.png") };
            return Promise<UserModel>.Resolved(new UserModel { info = info });
        }

        public Promise<PlayerModel> GetPlayer() { return Promise<PlayerModel>.Resolved(new PlayerModel()); }
    }

    public class UserModel
    {
        public UserInfo info;
    }

    public class UserInfo
    {
        public string id;
        public string username;
        public Uri thumbnailUrl;
    }

    public class PlayerModel
    {
        public Promise<TransactionCollection> GetTransactions(string filter, bool flag)
        {
            Debug.Log("IMVU: transactions asked for; none authorised");
            var items = new List<Promise<TransactionModel>>();
            return Promise<TransactionCollection>.Resolved(new TransactionCollection { info = new TransactionCollectionInfo { items = items } });
        }
    }

    public class TransactionCollection
    {
        public TransactionCollectionInfo info;
    }

    public class TransactionCollectionInfo
    {
        public List<Promise<TransactionModel>> items;
    }

    public class TransactionModel
    {
        public string id;
        public TransactionInfo info;
    }

    public class TransactionInfo
    {
        // Authorized is not the default, so a blank transaction is not authorised.
        public enum Status { Authorized = 1 }

        public Status purchaseStatus;
    }
}
