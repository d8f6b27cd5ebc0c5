/*
 * Turns CSV text into PhaseData rows. CSVUtil.csvparse splits the text into rows of fields, the
 * first row is treated as a header and skipped, and the first seven fields of each following row
 * are parsed into the numeric fields in column order.
 */
using System.Collections;
using UnityEngine;

public class PhaseData
{
	public int phase_no;
	public int phase_type;
	public int phase_detail;
	
	public int zeny;
	public int exp;
	public long card;
	public int enemy;
	
	public static PhaseData[] loadPhaseData( string csv )
	{
        var phaseArray = new ArrayList();

        var lineArray = CSVUtil.csvparse(csv);
        //一行目ヘッダー、２行目データseに移動
        int i = 0;
        foreach (ArrayList Row in lineArray)
        {
            // The counter i skips only the header row at index 0.
            if (i > 0)
            {
                var myPhaseData = new PhaseData();
                // int.Parse and long.Parse throw on an empty or non-numeric cell, so one bad cell
                // stops the whole load.
                myPhaseData.phase_no = int.Parse(Row[0].ToString());
                myPhaseData.phase_type = int.Parse(Row[1].ToString());
                myPhaseData.phase_detail = int.Parse(Row[2].ToString());

                myPhaseData.zeny = int.Parse(Row[3].ToString());
                myPhaseData.exp = int.Parse(Row[4].ToString());
                myPhaseData.card = long.Parse(Row[5].ToString());
                myPhaseData.enemy = int.Parse(Row[6].ToString());

                phaseArray.Add( myPhaseData );
            }
            i++;
        }
        return (PhaseData[])phaseArray.ToArray(typeof(PhaseData));
	}
}
