/*
 * Checks that CSVUtil.ToObject maps CSV rows onto Row's fields, and that PrefsDes round-trips a
 * string while returning empty text for input it cannot decrypt.
 */
using System.Text;
using BraleTor;
using Xunit;

// The core helpers that the master data and the quest resume rest on.
public class CoreTest
{
	public class Row
	{
		public int id;
		public string name;
		public int cost;
		public bool open;
	}

	[Fact]
	public void MasterCsvReadsQuotedFieldsAndNulls()
	{
		// The input has a quoted comma with doubled quotes, a NULL that becomes 0, 1 and 0 as
		// bools, a blank line that yields no row, and a quoted newline inside a field.
		var rows = CSVUtil.ToObject<Row>("id,name,cost,open\r\n1,\"Ryu, \"\"the wanderer\"\"\",NULL,1\r\n\r\n2,\"two\nlines\",30,0\r\n");

		Assert.Equal(2, rows.Count);
		Assert.Equal("Ryu, \"the wanderer\"", rows[0].name);
		Assert.Equal(0, rows[0].cost);
		Assert.True(rows[0].open);
		Assert.Equal("two\nlines", rows[1].name);
		Assert.Equal(30, rows[1].cost);
		Assert.False(rows[1].open);
	}

	[Fact]
	public void QuestResumeDataIsEncryptedAndATamperedValueIsRefused()
	{
		string json = "{\"quest_id\":12,\"name\":\"ストリート\"}";
		string saved = PrefsDes.Encrypt(json, Encoding.UTF8);

		Assert.DoesNotContain("quest_id", saved);
		Assert.Equal(json, PrefsDes.Decrypt(saved, Encoding.UTF8));
		// Changing the first and last characters of the saved text makes Decrypt return
		// string.Empty rather than throw.
		Assert.Equal(string.Empty, PrefsDes.Decrypt("A" + saved.Substring(1, saved.Length - 2) + "=", Encoding.UTF8));
		Assert.Equal(string.Empty, PrefsDes.Decrypt("not base64!", Encoding.UTF8));
	}
}
