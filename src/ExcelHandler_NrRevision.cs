/*
 * Brings an existing 5G NR workbook in line with the current configuration by comparing it with an
 * earlier configuration read back from an XML file. The three public methods do this for the plain
 * band sheets, the "AS_" sheets and the "HPUE_" sheets. Each runs the same three passes in order:
 * remove sheets or spacing tables that are gone, clear the ranges of sensors that are gone, then
 * add sheets or tables that are new. Spacing tables are removed from the last one backwards and
 * added in the forward order of the new list. The small helpers do linear lookups, and
 * NrGetBandType turns a band name into the index that picks a table's height.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;

namespace IXTEVIO
{
    partial class ExcelHandler
    {



        /// <summary>
        /// Removes one spacing's table from a band sheet. Every table on the sheet takes
        /// bandOffset[bandType] rows, stacked in spacing order, so table scsIdx covers rows
        /// bandOffset*scsIdx+1 through bandOffset*(scsIdx+1). For example, an offset of 40 and
        /// scsIdx 2 give rows 81 to 120.
        /// </summary>
        private void NrDeleteTable(Workbook dstWb, string sheetName, string band, int scsIdx)
        {
            // The band type selects the row height of each table: "n77" and "n78" have their own
            // entries, and every other band uses entry 0.
            int bandType = NrGetBandType(band);
            Worksheet dstWs = dstWb.Sheets[sheetName];
            // Unhides every row in the used range before deleting, so no rows of the sheet stay
            // hidden once the table is gone.
            dstWs.UsedRange.EntireRow.Hidden = false;
            // The range spans only column 1 between the table's first and last row; EntireRow
            // widens it to whole rows so the table is removed across all columns.
            Range rangeToDel = dstWs.Range[dstWs.Cells[NRWorksheet.bandOffset[bandType] * scsIdx + 1, 1], dstWs.Cells[NRWorksheet.bandOffset[bandType] * (scsIdx + 1), 1]].EntireRow;
            // Rows below move up after this, so every later table on the sheet now starts one
            // table height higher; the callers therefore delete from the last table backwards.
            rangeToDel.Delete(true);

            mainWindow.DisplayStatus("[5G NR] " + band + " " + scsIdx.ToString() + " deleted.");

        }


        // 5G NR part

        private bool NrFindSensorInConf(List<NRSensor> sensorList, SENSOR_TYPE toFind)
        {
            // Linear scan comparing each entry's iSensor; an empty list gives false.
            for (int i = 0; i < sensorList.Count; i++)
            {
                if (sensorList[i].iSensor == toFind)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the index of the first band whose NR_BAND value equals toFindBand, or -1 when
        /// none does, including for an empty list. Matching uses the enum value, not the strBand
        /// text.
        /// </summary>
        private int NrFindBandInConf(List<NRBand> bandList, NR_BAND toFindBand)
        {
            for (int i = 0; i < bandList.Count; i++)
            {
                if (bandList[i].band == toFindBand)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Returns the position of the first entry equal to toFindSCS by string equality, or -1.
        /// With duplicate entries only the first position is ever returned. This position is what
        /// NrDeleteTable and NrInsertCopyTemplate take as the table number, since tables are
        /// stacked in spacing-list order.
        /// </summary>
        private int NrFindScsInConf(List<string> scsList, string toFindSCS)
        {
            for (int i = 0; i < scsList.Count; i++)
            {
                if (scsList[i] == toFindSCS)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Synchronises the "AS_" sheets. Conf is the new configuration, and the old one is loaded
        /// from revisionConfFile into a fresh NRConf. Bands named in antennaSwitchingList are
        /// looked up by strBand in the first sensor entry's band list of each configuration to get
        /// their spacing lists.
        /// </summary>
        public void NrAddRemovedAS(NRConf Conf, Workbook dstWb, string revisionConfFile)
        {
            NRConf revisionConf = new NRConf();
            ReadNRfromXml(revisionConfFile, revisionConf);

            foreach (var antOld in revisionConf.antennaSwitchingList)
            {
                // Find returns null when the band name is absent from the new list, which decides
                // between trimming the band's tables and deleting its whole sheet.
                string temp = Conf.antennaSwitchingList.Find(x => x == antOld);
                if (temp != null)
                {
                    var oldBand = revisionConf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    var newBand = Conf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    // Walks the old spacing list from the end so each deleted table lies below any
                    // table still to be deleted. For example, dropping indices 1 and 3 of four
                    // deletes table 3 first, which leaves table 1's rows where they were.
                    for (int scs = oldBand.scsList.Count - 1; scs >= 0; scs--)
                    {
                        string scsInfo = oldBand.scsList[scs];
                        var remainScs = NrFindScsInConf(newBand.scsList, scsInfo);
                        if (remainScs < 0)
                        {
                            mainWindow.DisplayStatus("[5G NR] Deleted SCS : " + oldBand.strBand + " / scs: " + scsInfo);
                            // Recomputes the position in the old list; with distinct entries this
                            // equals scs.
                            var scs_idx_old = NrFindScsInConf(oldBand.scsList, scsInfo);
                            if (scs_idx_old >= 0)
                            {
                                var sheetName = "AS_" + oldBand.strBand;
                                NrDeleteTable(dstWb, sheetName, oldBand.strBand, scs_idx_old);
                            }
                        }
                    }
                }
                else
                {
                    mainWindow.DisplayStatus("[5G NR] delete AS_" + antOld);
                    // The band is no longer switched, so its whole AS_ sheet is removed, and the
                    // later passes find this sheet missing.
                    dstWb.Sheets["AS_" + antOld].Delete();
                }
            }

            // Remove few Antennaswitching
            for (int sensorIdx = 1; sensorIdx < revisionConf.sensorList.Count; sensorIdx++)
            {
                // Sensor positions start at 1, so the entry at position 0 is never cleared. Each
                // old sensor missing from the new configuration has its ranges cleared on its
                // bands' sheets, with one call per spacing index.
                if (!NrFindSensorInConf(Conf.sensorList, revisionConf.sensorList[sensorIdx].iSensor))
                {
                    // BASIC 빼고 다 지워줌
                    for (int bandIdx = 0; bandIdx < revisionConf.sensorList[sensorIdx].bandList.Count; bandIdx++)
                    {
                        var bandStr = revisionConf.sensorList[sensorIdx].bandList[bandIdx].strBand;
                        var sheetName = "AS_" + revisionConf.sensorList[sensorIdx].bandList[bandIdx].strBand;
                        // Not every band has an AS_ sheet, and one may have been deleted above.
                        if (!FindWorkSheet(dstWb, sheetName))
                            continue;
                        for (int scsIdx = 0; scsIdx < revisionConf.sensorList[sensorIdx].bandList[bandIdx].scsList.Count; scsIdx++)
                        {
                            mainWindow.DisplayStatus("[5G NR] Clear " + revisionConf.sensorList[sensorIdx].iSensor.ToString() + ", band:" + bandStr + " , scs index=" + scsIdx.ToString());
                            // The list position sensorIdx, cast to SENSOR_TYPE, is what identifies
                            // the sensor to ClearSensorRange, together with the band's
                            // table-height type.
                            ClearSensorRange(dstWb.Sheets[sheetName], scsIdx, (SENSOR_TYPE)sensorIdx, NrGetBandType(bandStr));
                        }
                    }
                }
            }


            // Find Added band, scs
            foreach (var antNew in Conf.antennaSwitchingList)
            {
                // A match in the old list means only new spacings need tables. No match means the
                // whole band sheet is created from the template.
                string temp = revisionConf.antennaSwitchingList.Find(x => x == antNew);
                if (temp != null)
                {
                    var newBand = Conf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    var oldBand = revisionConf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    // Goes forward over the new list, and the index passed is each spacing's
                    // position in that list, so insertions follow the new list's order.
                    for (int scs = 0; scs < newBand.scsList.Count; scs++)
                    {
                        string scsInfo = newBand.scsList[scs];
                        var tempScs = NrFindScsInConf(oldBand.scsList, scsInfo);
                        if (tempScs < 0)
                        {
                            // insert scs
                            var scs_idx_new = NrFindScsInConf(newBand.scsList, scsInfo);
                            // The two flags are (true, false) here, (false, true) in the HPUE
                            // method and (false, false) in NrAddRemoved; they are the only
                            // arguments that differ between the three callers.
                            NrInsertCopyTemplate(dstWb, newBand.strBand, scs_idx_new, true, false);
                            mainWindow.DisplayStatus("[5G NR] Insert copy band : " + newBand.ToString() + " scs: " + scsInfo);
                        }
                    }
                }
                else
                {
                    // band 추가됨.
                    NRBand addBand = Conf.sensorList[0].bandList.Find(x => x.strBand == antNew);
                    // A failed copy returns at once, so the remaining new bands get no sheet.
                    if (!NrCopyTemplate(addBand, dstWb, true, false))
                        return;

                    mainWindow.DisplayStatus("[5G NR] Added band " + addBand.strBand);
                }
            }
        }

        /// <summary>
        /// Runs the same three passes as NrAddRemovedAS, driven by hpueList and applied to sheets
        /// named "HPUE_" plus the band text.
        /// </summary>
        public void NrAddRemovedHPUE(NRConf Conf, Workbook dstWb, string revisionConfFile)
        {
            NRConf revisionConf = new NRConf();
            ReadNRfromXml(revisionConfFile, revisionConf);

            foreach (var hpueOld in revisionConf.hpueList)
            {
                string temp = Conf.hpueList.Find(x => x == hpueOld);
                if (temp != null)
                {
                    var oldBand = revisionConf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    var newBand = Conf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    // Goes backwards for the same reason as in the AS method: deleting a later
                    // table never moves an earlier one.
                    for (int scs = oldBand.scsList.Count - 1; scs >= 0; scs--)
                    {
                        string scsInfo = oldBand.scsList[scs];
                        var remainScs = NrFindScsInConf(newBand.scsList, scsInfo);
                        if (remainScs < 0)
                        {
                            mainWindow.DisplayStatus("[5G NR] Deleted SCS : " + oldBand.strBand + " / scs: " + scsInfo);
                            var scs_idx_old = NrFindScsInConf(oldBand.scsList, scsInfo);
                            if (scs_idx_old >= 0)
                            {
                                var sheetName = "HPUE_" + oldBand.strBand;
                                NrDeleteTable(dstWb, sheetName, oldBand.strBand, scs_idx_old);
                            }
                        }
                    }
                }              
                else
                {
                    mainWindow.DisplayStatus("[5G NR] delete " + hpueOld);
                    // Removes the whole HPUE_ sheet of a band no longer in hpueList; the status
                    // message shows only the band text.
                    dstWb.Sheets["HPUE_" + hpueOld].Delete();
                }
            }
            // Remove few HPUE
            for (int sensorIdx = 1; sensorIdx < revisionConf.sensorList.Count; sensorIdx++)
            {
                // As in the AS method, sensor positions start at 1, and only sensors absent from
                // the new configuration are cleared.
                if (!NrFindSensorInConf(Conf.sensorList, revisionConf.sensorList[sensorIdx].iSensor))
                {
                    // BASIC 빼고 다 지워줌
                    for (int bandIdx = 0; bandIdx < revisionConf.sensorList[sensorIdx].bandList.Count; bandIdx++)
                    {
                        var bandStr = revisionConf.sensorList[sensorIdx].bandList[bandIdx].strBand;
                        var sheetName = "HPUE_" + revisionConf.sensorList[sensorIdx].bandList[bandIdx].strBand;
                        // Not every band has a HPUE_ sheet, and one may have been deleted above.
                        if (!FindWorkSheet(dstWb, sheetName))
                            continue;
                        for (int scsIdx = 0; scsIdx < revisionConf.sensorList[sensorIdx].bandList[bandIdx].scsList.Count; scsIdx++)
                        {
                            mainWindow.DisplayStatus("[5G NR] Clear HPUE " + revisionConf.sensorList[sensorIdx].iSensor.ToString() + ", band:" + bandStr + " , scs index=" + scsIdx.ToString());
                            ClearSensorRange(dstWb.Sheets[sheetName], scsIdx, (SENSOR_TYPE)sensorIdx, NrGetBandType(bandStr));
                        }
                    }
                }
            }
            // Find Added band, scs
            foreach (var hpueNew in Conf.hpueList)
            {
                // Bands already in the old list get only their new spacing tables; new bands get a
                // full template copy.
                string temp = revisionConf.hpueList.Find(x => x == hpueNew);
                if (temp != null)
                {
                    var newBand = Conf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    var oldBand = revisionConf.sensorList[0].bandList.Find(x => x.strBand == temp);
                    for (int scs = 0; scs < newBand.scsList.Count; scs++)
                    {
                        string scsInfo = newBand.scsList[scs];
                        var tempScs = NrFindScsInConf(oldBand.scsList, scsInfo);
                        if (tempScs < 0)
                        {
                            // insert scs
                            var scs_idx_new = NrFindScsInConf(newBand.scsList, scsInfo);
                            NrInsertCopyTemplate(dstWb, newBand.strBand, scs_idx_new, false, true);
                            mainWindow.DisplayStatus("[5G NR] Insert copy band : " + newBand.ToString() + " scs: " + scsInfo);
                        }
                    }
                }
                else
                {
                    // band 추가됨.
                    NRBand addBand = Conf.sensorList[0].bandList.Find(x => x.strBand == hpueNew);
                    // Stops at the first failed copy, which leaves later new HPUE bands without
                    // sheets.
                    if (!NrCopyTemplate(addBand, dstWb, false, true))
                        return;

                    mainWindow.DisplayStatus("[5G NR] Added band " + addBand.strBand);
                }
            }
        }



        /// <summary>
        /// Synchronises the plain band sheets, one per band, against the first sensor entry of each
        /// configuration. Bands are matched by their NR_BAND value. The sheet to trim is named by
        /// strBand, while a dropped band's sheet is found by the enum's ToString, so the code
        /// relies on these being the same text.
        /// </summary>
        public void NrAddRemoved(NRConf Conf, Workbook dstWb, string revisionConfFile)
        {
            NRConf revisionConf = new NRConf();
            ReadNRfromXml(revisionConfFile, revisionConf);

            mainWindow.DisplayStatus("[5G NR] Finding deleted band/SCS. ");
            // The deletion pass is driven by the old configuration's bands.
            for (int bandIdx = 0; bandIdx < revisionConf.sensorList[0].bandList.Count; bandIdx++)
            {
                NR_BAND bandName = revisionConf.sensorList[0].bandList[bandIdx].band;
                int foundBand = NrFindBandInConf(Conf.sensorList[0].bandList, bandName);

                if (foundBand >= 0)
                {
                    // SCS 찾음
                    for (int scs = revisionConf.sensorList[0].bandList[bandIdx].scsList.Count - 1; scs >= 0; scs--)
                    {
                        string scsInfo = revisionConf.sensorList[0].bandList[bandIdx].scsList[scs];
                        // Spacings are visited from last to first, so deleting one table leaves
                        // the rows of lower-indexed tables in place.
                        var remainScs = NrFindScsInConf(Conf.sensorList[0].bandList[foundBand].scsList, scsInfo);
                        if (remainScs < 0)
                        {
                            mainWindow.DisplayStatus("[5G NR] Deleted SCS : " + bandName.ToString() + " / scs: " + scsInfo);
                            var scs_idx_old = NrFindScsInConf(revisionConf.sensorList[0].bandList[bandIdx].scsList, scsInfo);
                            if (scs_idx_old >= 0)
                            {
                                var sheetName = revisionConf.sensorList[0].bandList[bandIdx].strBand;
                                NrDeleteTable(dstWb, sheetName, revisionConf.sensorList[0].bandList[bandIdx].strBand, scs_idx_old);
                            }
                        }
                    }
                }
                else
                {
                    // band 삭제됨.
                    dstWb.Sheets[bandName.ToString()].Delete();
                    // The band's whole sheet has just been deleted, so the sensor pass below skips
                    // it when the sheet lookup fails.
                    mainWindow.DisplayStatus("[5G NR] " + bandName.ToString() + " deleted.");
                }
            }

            // Remove few sensor
            for (int sensorIdx = 1; sensorIdx < revisionConf.sensorList.Count; sensorIdx++)
            {
                // Clearing starts at sensor position 1, so position 0 is never cleared; position 0
                // is the entry whose band list drives adding and removing.
                if (!NrFindSensorInConf(Conf.sensorList, revisionConf.sensorList[sensorIdx].iSensor))
                {
                    // BASIC 빼고 다 지워줌
                    for (int bandIdx = 0; bandIdx < revisionConf.sensorList[sensorIdx].bandList.Count; bandIdx++)
                    {
                        var bandStr = revisionConf.sensorList[sensorIdx].bandList[bandIdx].strBand;
                        // The band's sheet is gone when the band was deleted above.
                        if (!FindWorkSheet(dstWb, bandStr))
                            continue;
                        for (int scsIdx = 0; scsIdx < revisionConf.sensorList[sensorIdx].bandList[bandIdx].scsList.Count; scsIdx++)
                        {
                            mainWindow.DisplayStatus("[5G NR] Clear " + revisionConf.sensorList[sensorIdx].iSensor.ToString() + ", band:" + bandStr + " , scs index=" + scsIdx.ToString());
                            // Each spacing index of the removed sensor's band gets one clear call
                            // on the band's sheet.
                            ClearSensorRange(dstWb.Sheets[bandStr], scsIdx, (SENSOR_TYPE)sensorIdx, NrGetBandType(bandStr));
                        }
                    }
                }
            }


            // Adding runs only when the old configuration contains a BASIC sensor; otherwise
            // nothing is added.
            mainWindow.DisplayStatus("[5G NR] Finding added band / SCS ... ");
            // Find Added band, scs
            if (NrFindSensorInConf(revisionConf.sensorList, SENSOR_TYPE.BASIC))
            {
                for (int bandIdx = 0; bandIdx < Conf.sensorList[0].bandList.Count; bandIdx++)
                {
                    NR_BAND bandName = Conf.sensorList[0].bandList[bandIdx].band;
                    // Looks the band up in the old list; -1 means the band is new and gets a whole
                    // sheet from the template.
                    int foundBand = NrFindBandInConf(revisionConf.sensorList[0].bandList, bandName);

                    if (foundBand >= 0)
                    {
                        // SCS 찾음
                        for (int scs = 0; scs < Conf.sensorList[0].bandList[bandIdx].scsList.Count; scs++)
                        {
                            string scsInfo = Conf.sensorList[0].bandList[bandIdx].scsList[scs];
                            // A spacing missing from the old band's list gets a new table at its
                            // position in the new list. For example, an old list [A, B] and a new
                            // list [A, C, B] insert one table for C at index 1.
                            var rvScs = NrFindScsInConf(revisionConf.sensorList[0].bandList[foundBand].scsList, scsInfo);
                            if (rvScs < 0)
                            {
                                // insert scs
                                var scs_idx_new = NrFindScsInConf(Conf.sensorList[0].bandList[bandIdx].scsList, scsInfo);
                                // Flags (false, false) are the plain-sheet combination, unlike
                                // those of the AS and HPUE callers.
                                NrInsertCopyTemplate(dstWb, Conf.sensorList[0].bandList[bandIdx].strBand, scs_idx_new, false, false);
                                mainWindow.DisplayStatus("[5G NR] Insert copy band : " + bandName.ToString() + " scs: " + scsInfo);
                            }
                        }
                    }
                    else
                    {
                        // band 추가됨.
                        // Stops at the first failed copy, so later new bands are not added.
                        if (!NrCopyTemplate(Conf.sensorList[0].bandList[bandIdx], dstWb, false, false))
                            return;
                        mainWindow.DisplayStatus("[5G NR] Added band " + bandName.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Maps a band name to the index into NRWorksheet.bandOffset used for table height. "n77"
        /// gives 1 and "n78" gives 2. Any other text gives 0, including null and names in a
        /// different case such as "N77".
        /// </summary>
        private int NrGetBandType(string band)
        {
            int type = 0;
            switch (band)
            {
                case "n77":
                    type = 1;
                    break;
                case "n78":
                    type = 2;
                    break;
                default:
                    break;
            }
            return type;
        }
    }
}
