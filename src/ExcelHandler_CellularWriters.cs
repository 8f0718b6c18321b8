/*
 * Copies cellular measurement results into fixed cell blocks of an Excel result worksheet, then
 * saves and closes the result workbook. GetLteTargetRow turns an LTE band code into a row offset.
 * WriteLte and WriteCellular each fill a head block (only when the head side is selected) and a
 * body block. Each block is built as a 3-row object array and written with one Range.Value2
 * assignment. The existing formula text of one column is read back first, so that column keeps its
 * content when the whole block is overwritten.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Linq;
using System.Windows.Forms;

namespace IXTEVIO
{
	partial class ExcelHandler
	{
		//Lte bandType 을 읽어 엑셀에 입력할 row 값을 반환
		private int GetLteTargetRow(int bandType)
		{
			// Any band code not listed keeps this 0, so it lands in the same row as the first
			// group; for example 2000 gives 0, just as 1025 does.
			int nTargetRow = 0;
			// Each group of codes shares one offset; for example 1039 falls in the second group
			// and returns 1, and codes from 1070 to 1075 each get their own offset from 10 to 15.
			switch (bandType)
			{
				case 1025:
				case 1026:
				case 1038:
				case 1051:
				case 1060:
					nTargetRow = 0;
					break;
				case 1027:
				case 1028:
				case 1039:
				case 1052:
				case 1061:
					nTargetRow = 1;
					break;
				case 1029:
				case 1030:
				case 1043:
				case 1053:
				case 1062:
					nTargetRow = 2;
					break;
				case 1031:
				case 1033:
				case 1044:
				case 1054:
				case 1063:
					nTargetRow = 3;
					break;
				case 1032:
				case 1034:
				case 1045:
				case 1055:
				case 1064:
					nTargetRow = 4;
					break;
				case 1035:
				case 1040:
				case 1046:
				case 1056:
				case 1065:
					nTargetRow = 5;
					break;
				case 1036:
				case 1041:
				case 1047:
				case 1057:
				case 1066:
					nTargetRow = 6;
					break;
				case 1037:
				case 1042:
				case 1049:
				case 1058:
				case 1067:
					nTargetRow = 7;
					break;
				case 1048:
				case 1059:
				case 1068:
					nTargetRow = 8;
					break;
				case 1050:
				case 1069:
					nTargetRow = 9;
					break;
				case 1070:
					nTargetRow = 10;
					break;
				case 1071:
					nTargetRow = 11;
					break;
				case 1072:
					nTargetRow = 12;
					break;
				case 1073:
					nTargetRow = 13;
					break;
				case 1074:
					nTargetRow = 14;
					break;
				case 1075:
					nTargetRow = 15;
					break;
			}
			return nTargetRow;
		}

		/// <summary>
		/// 시트에 입력된 결과값을 저장후 닫기
		/// </summary>
		public void CloseResultFile()
		{
			try
			{				
				// An error from Save or Close is logged and shown. The finally block still releases
				// the workbook COM reference.
				xWbResult.Save();
				// Missing.Value leaves Close's optional arguments at their defaults; the workbook
				// was already saved on the line above.
				xWbResult.Close(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
			}
			catch (Exception ee)
			{
				BkLogger.Logger.Instance.Error(ee.Message);
				mainWindow.DisplayStatus("[Error!] " + ee.Message);
			}
			finally
			{
				ReleaseExcelObject(xWbResult);
			}
		}

		private void WriteLte(Cellular conf, bool bHead, Microsoft.Office.Interop.Excel._Worksheet dst_sheet, int headRow, int bodyRow, LteData head, LteData body, bool bBasic)
		{
			// Row i of every block takes channel arrTxChArr[i], so each block is written in the
			// order mid, low, high.
			int[] arrTxChArr = { cellularDef.CHANNEL_SEL_MID, cellularDef.CHANNEL_SEL_LOW, cellularDef.CHANNEL_SEL_HIGH };
			// This flag is only consulted when bBasic is true.
			bool bGripMeasure = conf.SensorConf.settings[(int)cellularDef.MeasureCatagory.GripDistance].bActive;

			Range range;

			#region Head Data 입력
			//BodyType이 Handset 인 경우
			if (bHead == true)
			{
				// Nine columns map to B through J, so index 7 is column I.
				object[,] arrlValue = new object[3, 9];

				//Set Conducted Data Plan B
				for (int i = 0; i < 3; i++)
				{
					arrlValue[i, 0] = head.LowMidHigh[arrTxChArr[i]].Modulation;
					arrlValue[i, 1] = head.LowMidHigh[arrTxChArr[i]].Bandwidth;
					arrlValue[i, 2] = head.LowMidHigh[arrTxChArr[i]].Frequency;
					arrlValue[i, 3] = head.LowMidHigh[arrTxChArr[i]].Channel;
					arrlValue[i, 4] = head.LowMidHigh[arrTxChArr[i]].RbSize;
					arrlValue[i, 5] = head.LowMidHigh[arrTxChArr[i]].RbOffset;
					arrlValue[i, 6] = head.LowMidHigh[arrTxChArr[i]].MeasuredPower;
					// Column I's formula text is put back into the array so the block write
					// re-enters it rather than blanking that cell.
					arrlValue[i, 7] = dst_sheet.Cells[headRow + i, "I"].Formula;
					arrlValue[i, 8] = head.TuneupLimit;

				}
				// With headRow 10 this block covers B10:J12.
				range = dst_sheet.Range[string.Concat("B", headRow.ToString()), string.Concat("J", (headRow + 2).ToString())];
				range.Value2 = arrlValue;


				// The second head block, rows headRow+3 to headRow+5 (B13:J15 for headRow 10), is
				// written only when AntennaBottom is 25 or less. The array is reused because every
				// cell is reassigned.
				if (conf.AntennaBottom <= 25)
				{
					//Set Conducted Data Plan A
					for (int i = 0; i < 3; i++)
					{
						arrlValue[i, 0] = head.LowMidHigh[arrTxChArr[i]].Modulation;
						arrlValue[i, 1] = head.LowMidHigh[arrTxChArr[i]].Bandwidth;
						arrlValue[i, 2] = head.LowMidHigh[arrTxChArr[i]].Frequency;
						arrlValue[i, 3] = head.LowMidHigh[arrTxChArr[i]].Channel;
						arrlValue[i, 4] = head.LowMidHigh[arrTxChArr[i]].RbSize;
						arrlValue[i, 5] = head.LowMidHigh[arrTxChArr[i]].RbOffset;
						arrlValue[i, 6] = head.LowMidHigh[arrTxChArr[i]].MeasuredPower;
						arrlValue[i, 7] = dst_sheet.Cells[headRow + 3 + i, "I"].Formula;
						arrlValue[i, 8] = head.TuneupLimit;
					}

					range = dst_sheet.Range[string.Concat("B", (headRow + 3).ToString()), string.Concat("J", (headRow + 5).ToString())];
					range.Value2 = arrlValue;
				}
			}
			#endregion

			#region Body Data 입력
			// Ten columns map to B through K. Index 6 (column H) is never set, so the block write
			// clears H, and the distance values must be written after it. Index 8 is column J,
			// whose formula is preserved.
			object[,] arrValue = new object[3, 10];

			for (int i = 0; i < 3; i++)
			{
				arrValue[i, 0] = body.LowMidHigh[arrTxChArr[i]].Modulation;
				arrValue[i, 1] = body.LowMidHigh[arrTxChArr[i]].Bandwidth;
				arrValue[i, 2] = body.LowMidHigh[arrTxChArr[i]].Frequency;
				arrValue[i, 3] = body.LowMidHigh[arrTxChArr[i]].Channel;
				arrValue[i, 4] = body.LowMidHigh[arrTxChArr[i]].RbSize;
				arrValue[i, 5] = body.LowMidHigh[arrTxChArr[i]].RbOffset;
				arrValue[i, 7] = body.LowMidHigh[arrTxChArr[i]].MeasuredPower;
				arrValue[i, 8] = dst_sheet.Cells[bodyRow + i, "J"].Formula;
				arrValue[i, 9] = body.TuneupLimit;

			}

			range = dst_sheet.Range[string.Concat("B", bodyRow.ToString()), string.Concat("K", (bodyRow + 2).ToString())];
			range.Value2 = arrValue;

			#endregion

			if (bBasic == true)
			{
				#region Grip distance 측정인 경우
				if (bGripMeasure == true)
				{
					// Three slots per grip position; positions with no matching distance entry
					// leave their three slots null, which clears those H cells.
					object[] v = new object[18];

					for (int i = 0; i < Cellular.GripDistance.positions.Length; i++)
					{
						Cellular.GripDistance.Distance entry = conf.Grip_Distance.distances.Find(d => d.position == Cellular.GripDistance.positions[i]);
						if (entry != null)
						{
							// Each found distance is reduced by 1 and repeated across three rows;
							// for example position index 1 with distance 10 puts 9 into v[3] to
							// v[5], landing in rows bodyRow+3 to bodyRow+5.
							v[i * 3] = entry.distance - 1;
							v[i * 3 + 1] = entry.distance - 1;
							v[i * 3 + 2] = entry.distance - 1;
						}
					}

					// All 18 rows of column H from bodyRow down are written, reaching past the
					// 3-row body block.
					for (int i = 0; i < 18; i++)
					{
						dst_sheet.Cells[(bodyRow + i).ToString(), "H"] = v[i];
					}
				}
				#endregion
				#region Grip distance 측정이 아닌 경우
				else
				{
					// Without grip measurement only the three body rows get the body's single
					// distance.
					for (int i = 0; i < 3; i++)
					{
						dst_sheet.Cells[(bodyRow + i).ToString(), "H"] = body.Distance;
					}
				}
				#endregion
			}
			else
			{
				for (int i = 0; i < 3; i++)
				{
					dst_sheet.Cells[(bodyRow + i).ToString(), "H"] = body.Distance;
				}
			}
		}
		/// <summary>
		/// GSM-style counterpart of WriteLte. Rows are filled explicitly in the order mid, low,
		/// high, and the plan A head block depends on the antDistance argument.
		/// </summary>
		private void WriteCellular(bool bHeadSelected, Microsoft.Office.Interop.Excel._Worksheet dst_sheet, int headRow, int bodyRow, GsmData head, GsmData body, double antDistance)
		{
			Range range = null;

			#region Head의 값을 입력 ( head는 handset인 경우에만 입력)
			if (bHeadSelected == true)
			{
				// Six columns map to B through G; index 4 is column F, whose existing formula is
				// carried over.
				object[,] arrValue = new object[3, 6];

				//Set Conducted Data Plan B
				arrValue[0, 0] = head.Mode;
				arrValue[0, 1] = head.Mid.Frequency;
				arrValue[0, 2] = head.Mid.Channel;
				arrValue[0, 3] = head.Mid.MeasuredPower;
				arrValue[0, 4] = dst_sheet.Cells[headRow, "F"].Formula;
				arrValue[0, 5] = head.TuneupLimit;

				arrValue[1, 0] = head.Mode;
				arrValue[1, 1] = head.Low.Frequency;
				arrValue[1, 2] = head.Low.Channel;
				arrValue[1, 3] = head.Low.MeasuredPower;
				arrValue[1, 4] = dst_sheet.Cells[headRow + 1, "F"].Formula;
				arrValue[1, 5] = head.TuneupLimit;

				arrValue[2, 0] = head.Mode;
				arrValue[2, 1] = head.High.Frequency;
				arrValue[2, 2] = head.High.Channel;
				arrValue[2, 3] = head.High.MeasuredPower;
				arrValue[2, 4] = dst_sheet.Cells[headRow + 2, "F"].Formula;
				arrValue[2, 5] = head.TuneupLimit;

				range = dst_sheet.Range[string.Concat("B", headRow.ToString()), string.Concat("G", (headRow + 2).ToString())];
				range.Value2 = arrValue;

				// Plan A
				#region AntennaDist 작은값 입력

				if (antDistance <= 25)
				{
					// 18 is the full 3 by 6 element count, so the whole array is emptied before
					// the plan A rows are refilled.
					System.Array.Clear(arrValue, 0, 18);
					//Set Conducted Data Plan A
					arrValue[0, 0] = head.Mode;
					arrValue[0, 1] = head.Mid.Frequency;
					arrValue[0, 2] = head.Mid.Channel;
					arrValue[0, 3] = head.Mid.MeasuredPower;
					arrValue[0, 4] = dst_sheet.Cells[headRow + 3, "F"].Formula;
					arrValue[0, 5] = head.TuneupLimit;

					arrValue[1, 0] = head.Mode;
					arrValue[1, 1] = head.Low.Frequency;
					arrValue[1, 2] = head.Low.Channel;
					arrValue[1, 3] = head.Low.MeasuredPower;
					arrValue[1, 4] = dst_sheet.Cells[headRow + 4, "F"].Formula;
					arrValue[1, 5] = head.TuneupLimit;

					arrValue[2, 0] = head.Mode;
					arrValue[2, 1] = head.High.Frequency;
					arrValue[2, 2] = head.High.Channel;
					arrValue[2, 3] = head.High.MeasuredPower;
					arrValue[2, 4] = dst_sheet.Cells[headRow + 5, "F"].Formula;
					arrValue[2, 5] = head.TuneupLimit;

					// Plan A goes directly below plan B, in rows headRow+3 to headRow+5.
					range = dst_sheet.Range[string.Concat("B", (headRow + 3).ToString()), string.Concat("G", (headRow + 5).ToString())];
					range.Value2 = arrValue;
				}
				#endregion
			}
			#endregion

			#region Body의 값을 입력
			// Seven columns map to B through H: index 3 (E) holds the distance, index 5 (G) keeps
			// the sheet's formula, and index 6 (H) holds the tune-up limit.
			object[,] valueArray = new object[3, 7];

			valueArray[0, 0] = body.Mode;
			valueArray[0, 1] = body.Mid.Frequency;
			valueArray[0, 2] = body.Mid.Channel;
			valueArray[0, 4] = body.Mid.MeasuredPower;
			valueArray[0, 6] = body.TuneupLimit;

			valueArray[1, 0] = body.Mode;
			valueArray[1, 1] = body.Low.Frequency;
			valueArray[1, 2] = body.Low.Channel;
			valueArray[1, 4] = body.Low.MeasuredPower;
			valueArray[1, 6] = body.TuneupLimit;

			valueArray[2, 0] = body.Mode;
			valueArray[2, 1] = body.High.Frequency;
			valueArray[2, 2] = body.High.Channel;
			valueArray[2, 4] = body.High.MeasuredPower;
			valueArray[2, 6] = body.TuneupLimit;

			valueArray[0, 3] = body.Distance;
			valueArray[1, 3] = body.Distance;
			valueArray[2, 3] = body.Distance;

			// Cells is indexed here with a string row number, so the same row as bodyRow is read.
			valueArray[0, 5] = dst_sheet.Cells[(bodyRow).ToString(), "G"].Formula;
			valueArray[1, 5] = dst_sheet.Cells[(bodyRow + 1).ToString(), "G"].Formula;
			valueArray[2, 5] = dst_sheet.Cells[(bodyRow + 2).ToString(), "G"].Formula;

			// With bodyRow 20 this writes B20:H22.
			range = dst_sheet.Range[string.Concat("B", bodyRow.ToString()), string.Concat("H", (bodyRow + 2).ToString())];
			range.Value2 = valueArray;
			#endregion
		}
	}
}
