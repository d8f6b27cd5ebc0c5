// カードの作品タイトル (table_master_card_title.csv の card_title_id)。名前はロゴのスプライト名 ("LogoProf_" + 名前)
public enum TitleId
{
	SF4 = 1,
}
