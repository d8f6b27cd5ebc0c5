/*
 * Collects one result's rewards: experience before and after, reward cards, and currency amounts
 * keyed by an int id. Set methods replace a part with a fresh copy, while Add methods append cards
 * or sum currency, first recreating a collection if its public field was set to null.
 */
using System.Collections.Generic;

public class RewardResultInfo
{
	public int beforeExp;
	public int exp;

	public List<CardInfo> rewardCardList;

	public Dictionary<int, int> rewardCurrencyList;

	public RewardResultInfo()
	{
		exp = 0;
		rewardCardList = new List<CardInfo>();
		rewardCurrencyList = new Dictionary<int, int>();
	}

	public void SetBeforeExp(int exp)
	{
		beforeExp = exp;
	}

	public void SetExp(int exp)
	{
		this.exp = exp;
	}

	public void AddExp(int exp)
	{
		this.exp += exp;
	}

	public void SetRewardCardList(List<CardInfo> cardInfoList)
	{
		// Builds a new list, so later changes to the caller's list do not reach this one; the
		// cards themselves are shared.
		rewardCardList = new List<CardInfo>();
		foreach (CardInfo cardInfo in cardInfoList)
		{
			rewardCardList.Add(cardInfo);
		}
	}

	public void AddRewardCard(List<CardInfo> cardInfoList)
	{
		if (rewardCardList == null)
		{
			rewardCardList = new List<CardInfo>();
		}
		foreach (CardInfo cardInfo in cardInfoList)
		{
			rewardCardList.Add(cardInfo);
		}
	}

	public void AddRewardCard(CardInfo[] cardInfoList)
	{
		if (rewardCardList == null)
		{
			rewardCardList = new List<CardInfo>();
		}
		foreach (CardInfo item in cardInfoList)
		{
			rewardCardList.Add(item);
		}
	}

	public void AddRewardCard(CardInfo info)
	{
		if (rewardCardList == null)
		{
			rewardCardList = new List<CardInfo>();
		}
		rewardCardList.Add(info);
	}

	public void SetRewardCurrencyList(Dictionary<int, int> currencyList)
	{
		// Keys come from a dictionary, so Add meets no duplicates here.
		rewardCurrencyList = new Dictionary<int, int>();
		foreach (KeyValuePair<int, int> currency in currencyList)
		{
			rewardCurrencyList.Add(currency.Key, currency.Value);
		}
	}

	public void SetCurrency(int id, int num)
	{
		if (rewardCurrencyList == null)
		{
			rewardCurrencyList = new Dictionary<int, int>();
		}
		// Overwrites any amount already held for the id.
		rewardCurrencyList[id] = num;
	}

	public void AddCurrency(Dictionary<int, int> currencyList)
	{
		foreach (KeyValuePair<int, int> currency in currencyList)
		{
			AddCurrency(currency.Key, currency.Value);
		}
	}

	public void AddCurrency(KeyValuePair<int, int> currency)
	{
		AddCurrency(currency.Key, currency.Value);
	}

	public void AddCurrency(int id, int num)
	{
		if (rewardCurrencyList == null)
		{
			rewardCurrencyList = new Dictionary<int, int>();
		}
		int value;
		// Sums into an existing entry: id 3 holding 10 plus num 5 gives 15; a new id starts at
		// num.
		if (rewardCurrencyList.TryGetValue(id, out value))
		{
			rewardCurrencyList[id] += num;
		}
		else
		{
			rewardCurrencyList.Add(id, num);
		}
	}
}
