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
            string json = client.MakeRequest();
            List<WebItem> webItems = JsonConvert.DeserializeObject<List<WebItem>>(json);
            ItemDao _itemDao = new ItemDao();
            List<Item> itemList = _itemDao.getNewsItems();
            Item newestItem = itemList[0];
            DateTime newestWebItem = Parsers.ParseTime(webItems[0].Inserted);
            Parsers parsers = new Parsers();

            if (newestItem.Inserted_date > newestWebItem)
            {
                List<WebItem> email = parsers.parseWebItems(itemList);
                foreach (WebItem item in email)
                {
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
            Move newestItem = moves[0];
            DateTime newestWebItem = Parsers.ParseTime(webMoves[0].Date);
            Parsers parsers = new Parsers();

            if (newestItem.Date > newestWebItem)
            {
                List<WebMoves> email = parsers.parseWebMoves(moves);
                foreach (WebMoves item in email)
                {
                    client = new RestClient();
                    client.ContentType = "application/json";
                    client.EndPoint = "http://localhost:8080/webService3/webresources/services.moves";
                    client.Method = HttpVerb.POST;
                    client.PostData = JsonConvert.SerializeObject(item);
                    client.MakeRequest();
                }
            }
            else if (newestItem.Date < newestWebItem)
            {
                List<Move> newItems = parsers.parseMoves(webMoves);
                _moveDao.insertBatch(newItems);
            }
        }

    }
}
