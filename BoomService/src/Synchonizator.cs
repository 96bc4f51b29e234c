/*
 * Synchronises items and moves between the local database and a remote REST service by comparing
 * the newest record on each side. Each method fetches the remote list with a GET, loads the local
 * list from its DAO, and treats element 0 of each as the newest. If the local one is newer, every
 * local record is converted by Parsers and posted one request at a time; if the remote one is
 * newer, the whole remote list is inserted locally; equal dates do nothing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BoomService
{
    class Synchonizator
    {
        public void SyncItems()
        {
            RestClient client = new RestClient();
            client.ContentType = "application/json";
            client.EndPoint = "http://localhost:8080/webService3/webresources/services.items/news";
            client.Method = HttpVerb.GET;
            client.PostData = "";
            // The GET carries no body; its JSON array is deserialized into WebItem objects, whose
            // Inserted strings ParseTime reads.
            string json = client.MakeRequest();
            List<WebItem> webItems = JsonConvert.DeserializeObject<List<WebItem>>(json);
            ItemDao _itemDao = new ItemDao();
            List<Item> itemList = _itemDao.getNewsItems();
            // A side with no items yet, as on the first run, counts as the oldest.
            Item newestItem = itemList.Count > 0 ? itemList[0] : new Item();
            DateTime newestWebItem = webItems.Count > 0 ? Parsers.ParseTime(webItems[0].Inserted) : default(DateTime);
            Parsers parsers = new Parsers();

            if (newestItem.Inserted_date > newestWebItem)
            {
                List<WebItem> itemsToPost = parsers.parseWebItems(itemList);
                foreach (WebItem item in itemsToPost)
                {
                    // A fresh RestClient is built per post, so each item goes out as its own
                    // request.
                    client = new RestClient();
                    client.ContentType = "application/json";
                    client.EndPoint = "http://localhost:8080/webService3/webresources/services.items";
                    client.Method = HttpVerb.POST;
                    client.PostData = JsonConvert.SerializeObject(item);
                    client.MakeRequest();
                }
            }
            else if(newestItem.Inserted_date < newestWebItem)
            {
                List<Item> items = parsers.parseItems(webItems);
                // Inserts the full remote list as returned, not only the entries missing locally.
                _itemDao.InsertBatch(items);
            }
        }

        public void SyncMoves()
        {
            RestClient client = new RestClient();
            client.ContentType = "application/json";
            client.EndPoint = "http://localhost:8080/webService3/webresources/services.moves/news";
            client.Method = HttpVerb.GET;
            client.PostData = "";
            string json = client.MakeRequest();
            List<WebMoves> webMoves = JsonConvert.DeserializeObject<List<WebMoves>>(json);
            MoveDao _moveDao = new MoveDao();
            List<Move> moves = _moveDao.getNewsMoves();
            // A side with no moves yet counts as the oldest. Moves are posted in whole seconds, so
            // the local date is compared without its fraction.
            Move newestLocalMove = moves.Count > 0 ? moves[0] : new Move();
            // Removing Ticks modulo TicksPerSecond drops the fraction: a date at 12:00:05.75 loses
            // 7,500,000 ticks and becomes 12:00:05. Without this, a local move equal to the newest
            // remote one would compare as newer and be posted again.
            DateTime newestMove = newestLocalMove.Date.AddTicks(-(newestLocalMove.Date.Ticks % TimeSpan.TicksPerSecond));
            DateTime newestWebMove = webMoves.Count > 0 ? Parsers.ParseTime(webMoves[0].Date) : default(DateTime);
            Parsers parsers = new Parsers();

            if (newestMove > newestWebMove)
            {
                List<WebMoves> movesToPost = parsers.parseWebMoves(moves);
                foreach (WebMoves item in movesToPost)
                {
                    client = new RestClient();
                    client.ContentType = "application/json";
                    client.EndPoint = "http://localhost:8080/webService3/webresources/services.moves";
                    client.Method = HttpVerb.POST;
                    client.PostData = JsonConvert.SerializeObject(item);
                    client.MakeRequest();
                }
            }
            else if (newestMove < newestWebMove)
            {
                List<Move> newMoves = parsers.parseMoves(webMoves);
                // As with items, every remote move in the list is inserted.
                _moveDao.insertBatch(newMoves);
            }
        }

    }
}
