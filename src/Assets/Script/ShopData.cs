/*
 * Keeps shop product state in one static ShopData: the product entries in info, each with its DB
 * price and store price, and flags that track the store check. The expected order is Init, then
 * filling info, then setupFennefenStoreKit to register each product id, then RequestCheckProduct.
 * successCheckProduct or failedCheckProduct records the outcome, and productCheck is polled until
 * it stops returning WAIT.
 */
using UnityEngine;

using System.Collections.Generic;


public class ShopData {
	
	static public ShopData data = null;

	public Flag flag;
	
	// 複数価格あるとき用の商品情報
	public List<Info> info;
	/// <summary>
	/// Filled by setupFennefenStoreKit in the same order as info, so index i in both lists refers
	/// to the same product; successCheckProduct and productCheck rely on this.
	/// </summary>
	private List<string> productList;	//StoreKitリクエスト用
	private int buyNum;

	public List<string> ProductList {
		get { return productList; }
		set { productList = value; }
	}

	public int BuyNum {
		get { return buyNum; }
		set { buyNum = value; }
	}

	public static void Init() {
		data = new ShopData();

		data.flag = new Flag();
		data.info = new List<Info>();
		data.productList = new List<string>();

		data.flag.IsPurchaseSetuped = false;
		data.flag.IsProductInfoEarned = false;
		data.flag.IsProductDoing = false;
		data.flag.IsTransaction = false;
	}

	/// <summary>
	/// Each payment_id is a list index: an id at or past the end gives null, an empty string or 0,
	/// while a negative id throws.
	/// </summary>
	static public Info PaymentInfoFromID(int payment_id) {
		if(data.info.Count <= payment_id) { return null; }
		return data.info[payment_id];
	}

	static public string GetProductFromID(int payment_id) {
		if(data.info.Count <= payment_id) { return string.Empty; }
		return data.info[payment_id].Product_id;
	}

	static public int GetGemNumFromID(int payment_id) {
		if(data.info.Count <= payment_id) { return 0; }
		return data.info[payment_id].Gem_num;
	}

	static public int GetGiveGemNumFromID(int payment_id) {
		if(data.info.Count <= payment_id) { return 0; }
		return data.info[payment_id].Give_Gem_Num;
	}

	static public int GetPriceDBFromID(int payment_id) {
		if(data.info.Count <= payment_id) { return 0; }
		return data.info[payment_id].PriceDB;
	}

	/// <summary>
	/// Returns the gem count of the first entry with this product id, or 0 if no entry matches.
	/// </summary>
	static public int GetGemNumFromProductID(string product_id) {
		for (int i = 0; i < data.info.Count; i++) {
			if(data.info[i].Product_id == product_id) {
				return data.info[i].Gem_num;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns true as soon as one entry's store price differs from its DB price; after
	/// ResetProductInfo every Price is 0, so any non-zero PriceDB counts as different.
	/// </summary>
	static public bool IsDiffDbPrice() {
		for (int i = 0; i < data.info.Count; i++) {
			if(data.info[i].Price != data.info[i].PriceDB){
				return true;
			}
		}
		return false;
	}

	static public int GetPriceFromID(int payment_id) {
		if(data.info.Count <= payment_id) { return 0; }
		return data.info[payment_id].Price;
	}

	static public int GetGemDataNum() {
		return data.info.Count;
	}

	/// <summary>
	/// Clears the earned flag and the store data, so productCheck reports WAIT until the next
	/// result is recorded.
	/// </summary>
	static public void ResetProductInfo() {
		data.flag.IsProductInfoEarned = false;
		for (int i = 0; i < data.info.Count; i++) {
			data.info[i].Enable = false;
			data.info[i].Price = 0;
		}
	}
	static public void RequestCheckProduct() {
		ResetProductInfo();
		FennefenStoreKit.RequestCheckProduct();
	}

	static public void setupFennefenStoreKit() {
		// AppkeyKey は現在未使用なので、カラで登録
		FennefenStoreKit.Setup("","MainObject");
		data.ProductList.Clear();
		foreach(Info item in data.info) {
			data.productList.Add(item.Product_id);
			FennefenStoreKit.AddProduct(item.Product_id);
		}
	}
	/// <summary>
	/// Returns WAIT until a result has been recorded, then ERROR if any registered product is
	/// disabled, otherwise OK with the purchase setup flag set; for example, three products with
	/// one disabled give ERROR.
	/// </summary>
	static public CheckStatus productCheck() {

		// 商品情報が取れたか?
		if(data.flag.IsProductInfoEarned) {

			// 商品情報が取れていたら、商品情報に問題がないかチェック
			for(int i = 0; i < data.ProductList.Count; i++) {
				if(!data.info[i].Enable) {
					return CheckStatus.ERROR;
				}
			}
			data.flag.IsPurchaseSetuped = true;
			return CheckStatus.OK;
		}
		// 商品情報が取れているかまだチェック中かのいずれか。
		return CheckStatus.WAIT;
	}
	
	/// <summary>
	/// Copies the availability and price of each registered id into the matching info entry.
	/// </summary>
	public static void successCheckProduct() {

		for(int i = 0; i < data.productList.Count; i++) {

			data.info[i].Enable = FennefenStoreKit.IsProductEnable(data.productList[i]);
			data.info[i].Price = FennefenStoreKit.GetProductPrice(data.productList[i]);
		}
		data.flag.IsProductInfoEarned = true;
	}
	/// <summary>
	/// Marks the check as finished without enabling anything; Enable stays false, its default and
	/// reset value, so productCheck then returns ERROR if any product is registered.
	/// </summary>
	public static void failedCheckProduct() {
		data.flag.IsProductInfoEarned = true;
	}


	public class Flag {
		/// <summary>
		/// StoreKitインスタンス作成の有無   (可否ではない) 
		/// </summary>
		private bool isPurchaseSetuped;

		private bool isProductInfoEarned;

		private bool isProductDoing;

		private bool isTransaction;

		public bool IsPurchaseSetuped {
			set { isPurchaseSetuped = value; }
			get { return isPurchaseSetuped; }
		}	
		
		public bool IsProductInfoEarned {
			set { isProductInfoEarned = value; }
			get { return isProductInfoEarned; }
		}	
		
		public bool IsProductDoing {
			set { isProductDoing = value; }
			get { return isProductDoing; }
		}	
		
		public bool IsTransaction {
			set { isTransaction = value; }
			get { return isTransaction; }
		}
		
	};

	public class Info {
		private string product_id;
		private bool enable;
		private int price;
		private int priceDB;
		private int gem_num;
		private int give_gem_num;

		public string Product_id {
			set { product_id = value; }
			get { return product_id; }
		}

		public bool Enable {
			set { enable = value; }
			get { return enable; }
		}
		public int Price {
			set { price = value; }
			get { return price; }
		}
		public int PriceDB {
			set { priceDB = value; }
			get { return priceDB; }
		}
		public int Gem_num {
			set { gem_num = value; }
			get { return gem_num; }
		}
		public int Give_Gem_Num {
			set { give_gem_num = value; }
			get { return give_gem_num; }
		}
		/// <summary>
		/// Comparison that sorts by gem_num in ascending order: 100 against 300 gives -200, so the
		/// first entry sorts earlier.
		/// </summary>
		public static int Compare(Info a, Info b) {
			return a.gem_num-b.gem_num;
		}
		
	};

	public enum JemNum{
		MAX = 9999,
	};

	public enum CheckStatus{
		WAIT,
		OK,
		ERROR
	};
}
