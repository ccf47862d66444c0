using System;
using Lanrovel.Contracts.Dependencies;


namespace Dep8400HighLine
{// Do not modify class name, method name or method parameters.
    public partial class Dep8400HighLine
    {//Configuration - Select application preset
        /// <summary>
        /// Applies a drive preset when code 7 of the current offset is changed. The new value picks
        /// the preset: 10, 12, 14, 20, 21, 30 or 40. The value already stored at offset+5 picks one
        /// of two blocks inside that preset, 1000 or 2000. If any code whose GetBaseCode result is
        /// not 7 triggers the rule, the method only writes 0 back to offset+7, which withdraws the
        /// preset request. If GetBaseCode gives 7 but the code is not exactly offset+7, nothing is
        /// written at all.
        /// </summary>
        public static void Config7(IDependencyFacade dependencyFacade)
        {
            // The GetCodeOffset result is added to every code number read or written below, so the
            // whole block lands in the same range as the code that fired the rule. For example, if
            // it returned 1000, the 700 links would go to code 1700 and the variant would be read
            // from 1005.
            int iBaseCode = GetCodeOffset(dependencyFacade.Code);
            // This value is only compared with 7. That comparison decides between applying a
            // preset and clearing the preset request.
            int iCode = GetBaseCode(dependencyFacade.Code);
            double permissibleMotorCurrent = Convert.ToDouble(dependencyFacade.NewValue);

            // A change on any other code of this device falls to the else branch, which withdraws
            // the preset request at offset+7.
            if (iCode == 7)
            {
                // This inner test has no else. When it fails, nothing is written, not even the
                // clear in the outer else.
                if (dependencyFacade.Code == iBaseCode + 7)
                {   //reset all open loop and closed loop parameter to default values
                    // Every link table any preset touches is zeroed first, whichever preset or
                    // variant is chosen. The presets below write only the links they need plus a
                    // few explicit zeros. Without this step, links from an earlier preset would
                    // survive into the new one. Index 0 is never touched. The upper bounds are
                    // exclusive: this loop clears indices 1 to 19 of code 700, and the highest 700
                    // index any preset writes is 8.
                    for (int index = 1; index < 20; index++)
                    {   //reset all 8400 toolbox analog outputs
                        dependencyFacade.SetValue(iBaseCode + 700, index, 0d);
                    }
                    // Clears indices 1 to 35 of code 701. The highest 701 index any preset writes
                    // is 34.
                    for (int index = 1; index < 36; index++)
                    {   //reset all 8400 toolbox analog inputs
                        dependencyFacade.SetValue(iBaseCode + 701, index, 0d);
                    }
                    // Clears indices 1 to 28 of code 710. The highest 710 index written below is
                    // 28, so this bound is exact: a preset entry at 29 or above would not be
                    // cleared when another preset is applied later. The 1000 blocks below write
                    // only 700 and 701 from these tables. The 2000 blocks write only 710, 711, 712
                    // and 622. Clearing both groups here therefore leaves the group the chosen
                    // variant does not use at zero.
                    for (int index = 1; index < 29; index++)
                    {   //reset all 8200 toolbox analog outputs
                        dependencyFacade.SetValue(iBaseCode + 710, index, 0d);
                    }
                    // Clears indices 1 to 56 of code 711. The highest 711 index written below is
                    // 48.
                    for (int index = 1; index < 57; index++)
                    {   //reset all 8200 toolbox analog inputs
                        dependencyFacade.SetValue(iBaseCode + 711, index, 0d);
                    }
                    // Clears indices 1 to 3 of code 712. Only index 1 is written below.
                    for (int index = 1; index < 4; index++)
                    {   //reset all TB8200 motor control analog outputs
                        dependencyFacade.SetValue(iBaseCode + 712, index, 0d);
                    }
                    // Clears indices 1 to 48 of code 620. Index 48 is also the highest 620 index
                    // written, in the 2000 block of preset 21, so this bound is exact.
                    for (int index = 1; index < 49; index++)
                    {   //reset all 8200 toolbox digital outputs
                        dependencyFacade.SetValue(iBaseCode + 620, index, 0d);
                    }
                    // Clears indices 1 to 109 of code 621. Index 109 is the highest 621 index
                    // written, in the 2000 block of preset 21, so this bound is exact too.
                    for (int index = 1; index < 110; index++)
                    {   //reset all 8200 toolbox digital inputs
                        dependencyFacade.SetValue(iBaseCode + 621, index, 0d);
                    }
                    // Clears indices 1 to 12 of code 622. Index 12 is the highest written, in the
                    // 2000 block of preset 40, so this bound is exact. Codes 458, 2994 and 2995
                    // are not part of this reset.
                    for (int index = 1; index < 13; index++)
                    {   //reset all TB8200 motor control digital inputs
                        dependencyFacade.SetValue(iBaseCode + 622, index, 0d);
                    }
                    //Ohne Geber Zentral Seite
                    //Motor schwarz 6,2Nm / 2,5Nm
                    if (permissibleMotorCurrent == 10)
                    {
                        // The variant is read after the reset loops. Code offset+5 is not among
                        // the codes they clear, so the reset does not change it. Only exactly 1000
                        // or 2000 leads to further writes. For any other value this preset ends
                        // with all link tables at zero and codes 458, 2994 and 2995 unchanged. The
                        // preset tests are separate ifs rather than else-if, but the new value is
                        // a single number, so at most one of them runs.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        // Variant 1000 block. Links go into codes 620, 621, 700 and 701, then
                        // fixed values into 2994 and 2995.
                        if (maxOpFreq == 1000)
                        {

                            // Code 458 is not in the general reset, so this loop is its only
                            // clearing step. It clears indices 1 to 39. This block then fills 1 to
                            // 10, which leaves 11 to 39 at zero.
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Kupplung 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            // In every block, each number written into code 458 other than 100,
                            // 101 and 102 is also an index written in code 2994 in the same block.
                            // Here 103, 105, 104, 106, 17, 15 and 150 all reappear as 2994 indices
                            // below. No block writes 2994 at 100, 101 or 102. Every block keeps
                            // this pairing, so a new 458 entry matches the layout only if 2994
                            // gets a write at the same index.
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 150d);    //MCTRL-Setp.cancel./Trip set
                            // In the 1000 blocks, codes 620 and 621 are linked only to values from
                            // the 1000 series (1000, 1001, 1003, 1016). The 2000 blocks use mostly
                            // the 1100 series. Index 1 of 620 is 1003 in every 1000 block and 1105
                            // in every 2000 block.
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 16000d);   //PCTRL1-n-Set1
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 20013d);   //Scaling Jog spd2 (Null)
                            // NO ENCODER
                            dependencyFacade.SetValue(iBaseCode + 701, 4, 16002d);   //WCTRL-Torque setpoint
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 16003d);   //WCTRL-Torque limit for reg
                            dependencyFacade.SetValue(iBaseCode + 701, 9, 16000d);   //WCTRL-Scal.n-ctrl.output
                            dependencyFacade.SetValue(iBaseCode + 701, 10, 16001d);  //MM-Torque setpoint through n-ctrl.
                            // Index 2 of code 701 is linked to 16008 in every 1000 block.
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)
                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            // Code 2994 is never cleared by this method. Only the indices written
                            // here change, and every other 2994 index keeps the value it already
                            // had. For example, preset 20 writes 2994 indices 70, 71, 72 and 111,
                            // and those values stay in place when this preset is applied
                            // afterwards. Index 150 is written only by the 1000 blocks.
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 1835032);   //DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 524387);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 1310744);   //Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1966179);   //Activate torque prot
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 524313);     //CINH2
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131097);     //CINH 1
                            // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957);//DC-bus optimization
                            // Code 2995 is never cleared here either; only the listed indices
                            // change. Values here run up to 4294967295, the largest uint. An
                            // unsuffixed C# literal between 2147483648 and 4294967295, such as
                            // 4244591957, is already typed uint; smaller ones are int. An
                            // unsuffixed literal above 4294967295 would become long.
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 480597);    //Switch-off thr. Emerg. qu
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291297360);//Max. switch-off delay
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294901760);//Switch-off message response
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//Heavy-duty operation resp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294901760);//Heavy-duty op. threshold
                            // Indices 109 and 17 are where this block differs from the 1000 blocks
                            // of presets 12 and 14. Those write 4229933728 and 67261781 here
                            // instead of 2075296 and 4253373781.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 2075296);   //UCH CTRL SW Enable
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 4253373781);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null
                        }
                        // Variant 2000 block. Links go into codes 620, 621, 622, 710, 711 and 712,
                        // and never into 700 or 701.
                        if (maxOpFreq == 2000)
                        {
                            // This loop starts at 4, not 1. Indices 1 to 3 of code 458 are neither
                            // cleared nor written in any 2000 block, so they keep their current
                            // value. Indices 4 to 39 are cleared, and this block fills 4 to 12.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   //Kupplung 2000 V phase 4
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            // The same pairing as in the 1000 blocks holds here. The 458 values
                            // 15, 17, 105, 103, 20, 104, 106, 74 and 153 are exactly the 2994
                            // indices written further down. The 2000 blocks use 153 where the 1000
                            // blocks use 150, and they write no 2994 index 150.
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 20d);      //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 106d);    //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 74d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 153d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt     CInH (ncompb test 1001 to 1105)
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1           CInH
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1   CInH
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2   CInH
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2   CInH
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1111d);   //A1   CInH
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3   CInH
                            // Index 1 of code 622 is written as 0 here and in presets 12, 14 and
                            // 20. Preset 21 is the only one that links it to a non-zero value.
                            dependencyFacade.SetValue(iBaseCode + 622, 1, 0d); //SynchMode     CInH

                            //EZ 20
                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 20013d);   //Scaling Jog spd2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 16000d);   //PCTRL-n-set2 (test TBCTRL - nComp Tr. 16000)
                            dependencyFacade.SetValue(iBaseCode + 710, 9, 20026d);   //ConnectBus_1_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 10, 20027d);   //ConnectBus_2_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 11, 20028d);   //ConnectBus_3_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                            // NO ENCODER
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16008d);   //TB92-Switching frequency
                            // Index 2 of code 711 is linked to 16008 in the 2000 blocks of presets
                            // 10 to 21. Presets 30 and 40 link it to 16024 and 16072.
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                            dependencyFacade.SetValue(iBaseCode + 711, 12, 16002d);   //WCTRL-Torque setpoint
                            dependencyFacade.SetValue(iBaseCode + 711, 13, 16003d);   //WCTRL-Torque limit for reg
                            dependencyFacade.SetValue(iBaseCode + 711, 26, 16006d);   //PCTRL-Initiator to cancel posi
                            dependencyFacade.SetValue(iBaseCode + 711, 45, 16005d);   //PCTRL-n-Set1
                            dependencyFacade.SetValue(iBaseCode + 711, 46, 16004d);   //PCTRL-n-Set2 (nComp Traverse )
                            //TB8200 Motorcontrol
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 0d);        //TBMot2A1-Analog output 

                            //  C2908
                            //  1000 V Spannungsklasse
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally

                            // The 2994 writes in this block cover indices 15, 17, 105, 103, 20,
                            // 104, 106, 74 and 153. In every 2000 block, index 15 gets 11 and
                            // index 153 gets 102.
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 1048587d);     //CINH2 (sub2007, reset to nOut, CROS:"illegal modified parameter = 40% torque" SM:"Error Param/Data Mod" )
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 2228235d);   //Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 2883595d);   //DC-injection brake
                            //other parameter set
                            dependencyFacade.SetValue(iBaseCode + 2994, 20, 5373963d);    //Activate torque prot (Null CTRL)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 393407d);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1179839d);   //Activate torque prot
                            dependencyFacade.SetValue(iBaseCode + 2994, 74, 4194495d);    //Activate torque prot (Core NEW, roten TOP ausschalten)

                            //  2000 V Spannungsklasse + HighLine
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out

                            // Values written with a d suffix are doubles. A double holds every
                            // integer up to 2^53 exactly, so each digit of these 32-bit values is
                            // kept. In this block, indices 21 and 27 both get 4278998357. Presets
                            // 12 and 14 write 4278670677 at index 27.
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 27, 4278998357d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 21, 4278998357d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 114, 4294071637d);   //force Null  (Core NEW, Ruckfreie Sollwertverarbeitung)

                            // Index 109 in the 2000 blocks is 941206176 here and in presets 30 and
                            // 40. It is 940681888 in preset 12, 941075104 in preset 14, and 109216
                            // in presets 20 and 21.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 941206176d);   //UCH CTRL SW Enable        

                            // Index 110 is written as 0 in every 2000 block.
                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);     //UCH drv.power opt.gain   (Core NEW, n-Differenzierer)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924277d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923647d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294957013d);   //force Null   (Core NEW, BUS 2 DRV-PID3-n formatieren)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294639633d);   //force Null   (Core NEW, Hochlaufgeber)
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 476661d);   //Src for n nComp d/dt  (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 16657d);   //Thd nComp d/dt Vel triggr   (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294505489d);   //Src tq ref.val. selec 0/1  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901761d);   //force Null  
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294921216d);   //force Null  (Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907205d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //force Null  (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //force Null  (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //force Null  (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //force Null  (Core NEW, Aus StW 435625)
                        }
                    }
                    //Ohne Geber Seitenbend Linie
                    //Motor schwarz 6,2 Nm / 3,5 Nm
                    if (permissibleMotorCurrent == 12)
                    {
                        // Preset 12 follows the layout of preset 10. In the 1000 block, the only
                        // differences are that 16002 goes to 701 index 3 instead of index 4, and
                        // the values of 2995 indices 109 and 17.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        if (maxOpFreq == 1000)
                        {
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 12 Nm 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 150d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 16000d);   //PCTRL1-n-Set1
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 20013d);   //Scaling Jog spd2 (Null)
                            // Index 3 is used here where preset 10 uses index 4. Index 4 of 701
                            // stays at zero from the reset.
                            dependencyFacade.SetValue(iBaseCode + 701, 3, 16002d);   //WCTRL-Torque setpoint
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 16003d);   //WCTRL-Torque limit for reg
                            dependencyFacade.SetValue(iBaseCode + 701, 9, 16000d);   //WCTRL-Scal.n-ctrl.output
                            dependencyFacade.SetValue(iBaseCode + 701, 10, 16001d);  //MM-Torque setpoint through n-ctrl.
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)
                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 1835032);   //DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 524387);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 1310744);   //Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1966179);   //Activate torque prot
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 524313);     //CINH2
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131097);     //CINH 1
                            // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957);//DC-bus optimization
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 480597);    //Switch-off thr. Emerg. qu
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291297360);//Max. switch-off delay
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294901760);//Switch-off message response
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//Heavy-duty operation resp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294901760);//Heavy-duty op. threshold
                            // Indices 109 and 17 get the same values as in the 1000 block of
                            // preset 14.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 4229933728);//UCH CTRL SW Enable
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67261781);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null
                        }
                        if (maxOpFreq == 2000)
                        {
                            // As in every 2000 block, indices 1 to 3 of code 458 are left as they
                            // are.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 12 Nm 2000 V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 20d);      //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 106d);    //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 74d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 153d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt (ncompb test 1001 to 1105)
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1111d);   //A1
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3
                            dependencyFacade.SetValue(iBaseCode + 622, 1, 0d); //SynchMode

                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 20013d);   //Scaling Jog spd2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 16000d);   //PCTRL-n-set2 (test TBCTRL - nComp Tr. 16000)
                            dependencyFacade.SetValue(iBaseCode + 710, 9, 20026d);   //ConnectBus_1_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 10, 20027d);   //ConnectBus_2_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 11, 20028d);   //ConnectBus_3_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                            // NO ENCODER
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                            dependencyFacade.SetValue(iBaseCode + 711, 26, 16006d);   //PCTRL-Initiator to cancel posi
                            dependencyFacade.SetValue(iBaseCode + 711, 45, 16005d);   //PCTRL-n-Set1
                            dependencyFacade.SetValue(iBaseCode + 711, 46, 16004d);   //PCTRL-n-Set2 (nComp Traverse )
                            // Preset 12 links 16003 at 711 index 47 and leaves indices 12 and 13
                            // at zero from the reset. Preset 10 does the opposite: it links 12 and
                            // 13 to 16002 and 16003 and leaves 47 at zero.
                            dependencyFacade.SetValue(iBaseCode + 711, 47, 16003d);   //WCTRL-Torque limit for reg (Core NEW, Limit WS)
                            //TB8200 Motorcontrol
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 0d);        //TBMot2A1-Analog output

                            //  C2908
                            //  1000 V Spannungsklasse
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally

                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 1048587d);     //CINH2 (sub2007, reset to nOut, CROS:"illegal modified parameter = 40% torque" SM:"Error Param/Data Mod" )
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 2228235d);    //Trip Reset      (StW 448229)
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 2883595d);    //DC-injection brake
                                                                                          //other parameter set
                            dependencyFacade.SetValue(iBaseCode + 2994, 20, 5373963d);    //Activate torque prot (Null CTRL)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 393407d);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1179839d);   //Activate torque prot
                                                                                         //  2000 V Spannungsklasse
                            dependencyFacade.SetValue(iBaseCode + 2994, 74, 4194495d);    //Activate torque prot (Core NEW, roten TOP ausschalten)
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out

                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 21, 4278998357d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            // Index 27 differs from preset 10's 4278998357. Index 21 keeps the
                            // same value as in preset 10.
                            dependencyFacade.SetValue(iBaseCode + 2995, 27, 4278670677d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            // Together with index 27, this is the only 2995 value that differs
                            // from preset 10's 2000 block.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 940681888d);   //UCH CTRL SW Enable   

                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);     //UCH drv.power opt.gain   (Core NEW, n-Differenzierer)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924277d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            dependencyFacade.SetValue(iBaseCode + 2995, 114, 4294071637d);   //force Null  (Core NEW, Ruckfreie Sollwertverarbeitung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923647d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294957013d);   //force Null   (Core NEW, BUS 2 DRV-PID3-n formatieren)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294639633d);   //force Null   (Core NEW, Hochlaufgeber)
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 476661d);   //Src for n nComp d/dt  (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 16657d);   //Thd nComp d/dt Vel triggr   (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294505489d);   //Src tq ref.val. selec 0/1  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901761d);   //force Null  
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294921216d);   //force Null  (Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907205d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //force Null  (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //force Null  (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //force Null  (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //force Null  (Core NEW, Aus StW 435625)
                        }
                    }
                    if (permissibleMotorCurrent == 14)
                    {
                        // In the 1000 block, preset 14 uses the same 458, 620, 621 and 700 links
                        // as presets 10 and 12. Its 701 links and some 2994 and 2995 values
                        // differ.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        if (maxOpFreq == 1000)
                        {
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 14 Nm 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 150d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 16000d);   //PCTRL1-n-Set1
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 20013d);   //Scaling Jog spd2 (Null)
                            // Code 701 is linked at 18, 19, 8, 4, 2, 31 and 34. Indices 3, 9 and
                            // 10, used by presets 10 and 12, stay at zero from the reset.
                            dependencyFacade.SetValue(iBaseCode + 701, 18, 16002d);  //MM-Upper switching level
                            dependencyFacade.SetValue(iBaseCode + 701, 19, 16003d);  //MM-Lower switching level
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 16000d);   //WCTRL-Torque limit for reg
                            dependencyFacade.SetValue(iBaseCode + 701, 4, 16001d);   //WCTRL-Torque setpoint
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 31, 20000d);  //MM-In n setpoint through n-ct (Null)
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)
                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            // 2994 indices 103 and 105 differ from presets 10 and 12, which write
                            // 1835032 and 1310744.
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 2228249);   //DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 524387);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 1572888);   //Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1966179);   //Activate torque prot
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 524313);     //CINH2
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131097);     //CINH 1
                            // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957);//DC-bus optimization
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 480597);    //Switch-off thr. Emerg. qu
                            // Indices 202, 203 and 205 take the same values as in preset 20's 1000
                            // block, and differ from presets 10 and 12.
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291301456);//Max. switch-off delay
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294901761);//Switch-off message response
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//Heavy-duty operation resp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294905856);//Heavy-duty op. threshold
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 4229933728);//UCH CTRL SW Enable
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67261781);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null
                        }
                        if (maxOpFreq == 2000)
                        {
                            // Indices 1 to 3 of code 458 are again left untouched.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 14 Nm 2000 V phase 4
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 20d);      //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 106d);    //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 74d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 153d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt (ncompb test 1001 to 1105)
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1111d);   //A1
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3
                            dependencyFacade.SetValue(iBaseCode + 622, 1, 0d); //SynchMode

                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 20013d);   //Scaling Jog spd2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 16000d);   //PCTRL-n-set2 (test TBCTRL - nComp Tr. 16000)
                            dependencyFacade.SetValue(iBaseCode + 710, 9, 20026d);   //ConnectBus_1_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 10, 20027d);   //ConnectBus_2_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 11, 20028d);   //ConnectBus_3_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                            // NO ENCODER
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                            // 711 indices 12 and 13 are linked to 16000 and 16001 here, where
                            // preset 10 uses 16002 and 16003. Index 47 gets 16003 as in preset 12.
                            dependencyFacade.SetValue(iBaseCode + 711, 12, 16000d);   //WCTRL-Torque setpoint
                            dependencyFacade.SetValue(iBaseCode + 711, 13, 16001d);   //WCTRL-Torque limit for reg
                            dependencyFacade.SetValue(iBaseCode + 711, 26, 16006d);   //PCTRL-Initiator to cancel posi
                            dependencyFacade.SetValue(iBaseCode + 711, 45, 16005d);   //PCTRL-n-Set1
                            dependencyFacade.SetValue(iBaseCode + 711, 46, 16004d);   //PCTRL-n-Set2 (nComp Traverse )
                            dependencyFacade.SetValue(iBaseCode + 711, 47, 16003d);   //WCTRL-Torque limit for reg (Core NEW, Limit WS)
                            //TB8200 Motorcontrol
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 0d);        //TBMot2A1-Analog output

                            //  C2908
                            //  1000 V Spannungsklasse
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally

                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 1048587d);     //CINH2 (sub2007, reset to nOut, CROS:"illegal modified parameter = 40% torque" SM:"Error Param/Data Mod" )
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 2228235d);    //Trip Reset      (StW 448229)
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 2883595d);    //DC-injection brake
                                                                                          //other parameter set
                            dependencyFacade.SetValue(iBaseCode + 2994, 20, 5373963d);    //Activate torque prot (Null CTRL)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 393407d);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1179839d);   //Activate torque prot
                                                                                         //  2000 V Spannungsklasse
                            dependencyFacade.SetValue(iBaseCode + 2994, 74, 4194495d);    //Activate torque prot (Core NEW, roten TOP ausschalten)
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out

                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 21, 4278998357d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 27, 4278670677d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            // This index 109 value occurs only in preset 14.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 941075104d);   //UCH CTRL SW Enable   

                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);     //UCH drv.power opt.gain   (Core NEW, n-Differenzierer)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924277d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            dependencyFacade.SetValue(iBaseCode + 2995, 114, 4294071637d);   //force Null  (Core NEW, Ruckfreie Sollwertverarbeitung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923647d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294957013d);   //force Null   (Core NEW, BUS 2 DRV-PID3-n formatieren)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294639633d);   //force Null   (Core NEW, Hochlaufgeber)
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 476661d);   //Src for n nComp d/dt  (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 16657d);   //Thd nComp d/dt Vel triggr   (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294505489d);   //Src tq ref.val. selec 0/1  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901761d);   //force Null  
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294921216d);   //force Null  (Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907205d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //force Null  (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //force Null  (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //force Null  (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //force Null  (Core NEW, Aus StW 435625)
                        }
                    }
                    //Ohne Geber Zentral Seite
                    //Motor weiß 6,2 Nm / 2,5 Nm
                    if (permissibleMotorCurrent == 20)
                    {
                        // The 1000 block of preset 20 uses its own 458 layout with jog slots and
                        // no 105 link. It also links more 620, 621 and 701 indices than presets 10
                        // to 14.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        if (maxOpFreq == 1000)
                        {
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 20 Nm 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            // Code 458 is filled from 1 to 12. The value 111 at index 4 and 70,
                            // 71, 72 at indices 7 to 9 pair with the 2994 writes at 111, 70, 71
                            // and 72 below. There is no 105 or 17 entry here, and this block
                            // writes neither 2994 index, so those keep earlier values.
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 111d);     //MCTRL-Suppress Error Responses (Core NEW, ZWB 5.6.2.2)
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 70d);      //MCTRL-Active jog Setp. 1
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 71d);      //MCTRL-Active jog Setp. 2
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 72d);      //MCTRL-Active jog Setp. 3
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 103d);    //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 15d);     //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 150d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            // 620 indices 14, 15 and 18 are linked only in presets 20 and 21.
                            dependencyFacade.SetValue(iBaseCode + 620, 14, 1003d);    //Comp. torque speed contr.
                            dependencyFacade.SetValue(iBaseCode + 620, 15, 1016d);    //Speed ctrl. with accel.comp.
                            dependencyFacade.SetValue(iBaseCode + 620, 18, 1000d);    //Filtered speed setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            // 621 index 21 carries the same value as index 2, and index 22 the
                            // same as index 1. The 2000 block keeps this crossing.
                            dependencyFacade.SetValue(iBaseCode + 621, 21, 1000d);   //Setpoint banner (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 22, 1001d);   //Setpoint banner drive (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            // 700 indices 7, 3 and 4 are linked to 16122, 16120 and 16121. The
                            // other 1000 blocks use 16000, 20012 and 20013 there. The 2000 block
                            // puts the same three values at 710 indices 5, 3 and 4.
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 16122d);   //PCTRL1-n-Set1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 16120d);   //Scaling Jog spd1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 16121d);   //Scaling Jog spd2 (Core NEW, Traverse)
                            // Code 701 is linked to the run 16093 to 16100. Index 3, written last
                            // in this group, takes 16093.
                            dependencyFacade.SetValue(iBaseCode + 701, 4, 16094d);   //WCTRL-Torque setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 16095d);   //WCTRL-Torque limit for reg (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 9, 16096d);   //WCTRL-Scal.n-ctrl.output (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 10, 16097d);  //MM-Torque setpoint through n-ctrl. (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 31, 16098d);  //MM-In n setpoint through n-ct (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 18, 16099d);  //MM-Upper switching level (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 19, 16100d);  //MM-Lower switching level (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 3, 16093d);    //WCTRL-Torque setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)
                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            // The 2994 writes here cover 150, 103, 111, 70, 71, 72, 104, 106 and
                            // 15. Indices 105 and 17 keep whatever an earlier preset left.
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 524313);   //MCTRL1-Canopen
                            dependencyFacade.SetValue(iBaseCode + 2994, 111, 1048601);   //nCtrl.Slip.En (Core NEW, Schlupfkompensation)
                            dependencyFacade.SetValue(iBaseCode + 2994, 70, 1179747);   //Jog1 (Core NEW, Ist-Drehzahl auswandern)
                            dependencyFacade.SetValue(iBaseCode + 2994, 71, 2621539);   //Jog2 (Core NEW, Ist-Drehzahl einwandern)
                            dependencyFacade.SetValue(iBaseCode + 2994, 72, 131171);   //Jog3 (Core NEW, Drehzahl einwandern)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 786531);   //MCTRL1-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 2359395);   //MCTRL1-drive optimization
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131097);    //Aged nominally
                                                                                        // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957u);//DC-bus optimization
                            // Index 201 is 479573 here. Every other 1000 block writes 480597.
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 479573);    //Switch-off thr. Emerg. qu (Core NEW, Not-Stopp-Überwachung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291301456u);//Max. switch-off delay (Core NEW, aktiviert zusätzlich Ausschaltverzögerung, Abschn. 5.7.3.)
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294901761);//force Null (Core NEW, Not-Stopp-Überwachung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//force Null (Core NEW, Not-Stopp-Überwachung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294905856);//force Null (Core NEW, Not-Stopp-Überwachung)
                            // This index 109 value is shared with the 1000 block of preset 21.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 4227967648u);   //UCH CTRL SW Enable (Core NEW, FehlerZStat angepasst)  //ZB5.6.1.4.8, backworkward participation
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67261781);//force Null  (Core NEW, Not-Stopp-Überwachung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null 
                        }
                        if (maxOpFreq == 2000)
                        {
                            // Indices 1 to 3 of code 458 are left untouched.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   // Ohne Zentral Seite. 20 Nm 2000V phase 4
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            //MCTRL
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH) Null active but bus link for StW in C2994 (647929)
                            // Code 458 is filled from 4 to 14. Its values 15, 20, 70, 71, 72, 74,
                            // 103, 104, 106, 111 and 153 are exactly the 2994 indices written in
                            // this block. Neither 17 nor 105 appears.
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 20d);      //MCTRL-Activate torque prot. (Core NEW, Reduzierung Schalthäufigkeit) Null active but bus link for StW in C2994 (839552)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 70d);      //MCTRL-Active jog Setp. 1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 71d);      //MCTRL-Active jog Setp. 2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 72d);      //MCTRL-Active jog Setp. 3 (Core NEW, Traverse, sims != 0 )
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 74d);      //MCTRL-Activate torque prot.(Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 103d);    //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 104d);    //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 106d);    //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 13, 111d);    //MCTRL-Suppress Error Responses (Core NEW, ZWB 5.6.2.2)
                            dependencyFacade.SetValue(iBaseCode + 458, 14, 153d);    //MCTRL-Setp.cancel./Trip set
                            //614
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt   (ncompb test 1001 to 1105)
                            // Same three 620 indices as in the 1000 block, with 1100-series
                            // values.
                            dependencyFacade.SetValue(iBaseCode + 620, 14, 1105d);    //Comp. torque speed contr.
                            dependencyFacade.SetValue(iBaseCode + 620, 15, 1104d);    //Speed ctrl. with accel.comp.
                            dependencyFacade.SetValue(iBaseCode + 620, 18, 1100d);    //Filtered speed setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2
                            //621
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            // Index 21 carries index 2's value and index 22 carries index 1's, as
                            // in the 1000 block.
                            dependencyFacade.SetValue(iBaseCode + 621, 21, 1101d);   //Setpoint banner (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 621, 22, 1100d);    //Setpoint banner drive (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1111d);   //A1
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3
                            //622
                            dependencyFacade.SetValue(iBaseCode + 622, 1, 0d); //SynchMode
                                                                                    //710
                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            // These three values match 700 indices 3, 4 and 7 in the 1000 block of
                            // this preset.
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 16120d);   //Scaling Jog spd1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 16121d);   //Scaling Jog spd2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 16122d);   //PCTRL-n-set2 (Core NEW, Traverse) (test TBCTRL - nComp Tr. 16000)
                            dependencyFacade.SetValue(iBaseCode + 710, 9, 20026d);   //ConnectBus_1_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 10, 20027d);   //ConnectBus_2_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 11, 20028d);   //ConnectBus_3_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                                                                                    //711
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16008d);   //TB92-Switching frequency
                            // 711 indices 3 to 9 carry 16093 and 16095 to 16100. The value 16094,
                            // linked at 701 index 4 in the 1000 block, has no counterpart here.
                            dependencyFacade.SetValue(iBaseCode + 711, 3, 16093d);   //WCTRL-Torque setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 4, 16095d);   //WCTRL-Start speed nComp [n rising] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 5, 16096d);   //WCTRL-Start speed nComp [n falling] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 6, 16097d);   //MM-n switching level [n rising] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 7, 16098d);   //MM-n switching level [n falling] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 8, 16099d);   //MM-SpNotEq thresh.(n_switch level) [n rising] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 9, 16100d);   //MM-SpNotEq thresh.(n_switch level) [n falling] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                                                                                     //712
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 0d);   //TBMot2A1-Analog output

                            //C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally
                            // The 2994 writes here include 111, 70, 71 and 72, which stay in 2994
                            // after a switch to a preset that does not write them.
                            dependencyFacade.SetValue(iBaseCode + 2994, 20, 5898251d);    //MCTRL1-Activate torque prot (Core NEW, Reduzierung Schalthäufigkeit)
                            dependencyFacade.SetValue(iBaseCode + 2994, 70, 1835199d);    //Jog1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2994, 71, 4063423d);    //Jog2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2994, 72, 191d);    //Jog3 (Core NEW, Ist Drehzahl nach Pkt einwandern STIFT anlegen)
                            dependencyFacade.SetValue(iBaseCode + 2994, 74, 4194495d);    //Activate torque prot (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 1048587d);   //MCTRL1-Canopen (Core NEW, Schlupfkompensation)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 393407d);    //MCTRL1-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1179839d);   //MCTRL1-drive optimization
                            dependencyFacade.SetValue(iBaseCode + 2994, 111, 3506187d);   //Stillstellkontrolle (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out

                            // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            // This block writes no 2995 index 21 or 114, unlike presets 10, 12 and
                            // 14, so those keep earlier values. Indices 63 to 67 are written only
                            // here and in preset 21.
                            dependencyFacade.SetValue(iBaseCode + 2995, 27, 4279194965d);   //Ruckfreie Sollverarb val1
                            dependencyFacade.SetValue(iBaseCode + 2995, 63, 4294923615d);   //Ausgewanderter Ist-Dreh
                            dependencyFacade.SetValue(iBaseCode + 2995, 64, 4294901760d);   //Ausgewanderter Ist-Dreh
                            dependencyFacade.SetValue(iBaseCode + 2995, 65, 4294901847d);   //Ausgewanderter Ist-Dreh
                            dependencyFacade.SetValue(iBaseCode + 2995, 66, 4294901761d);   //Ausgewanderter Ist-Dreh
                            dependencyFacade.SetValue(iBaseCode + 2995, 67, 4294923605d);   //Ausgewanderter Ist-Dreh
                            // Index 109 has the same value as in the 2000 block of preset 21.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 109216d);   //UCH CTRL SW Enable (Core NEW, FehlerZStat angepasst)   //ZB5.6.1.4.8, backworkward participation
                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);    //UCH drv.power opt.gain     (Core NEW, Fang Profil Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924277d);   //Ruckschwing.ext.scal. (Core NEW, Ruckschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923647d);   //Ruckschwing.ext.scal. val1
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294923605d);   //Hochlaufgeberzeit (Core NEW, Hochlaufgeber)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294672373d);   //Schlupfkomp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 480757d);   //Src tq ref.val. selec 0/1 (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 21845d);   //Src tq ref.val. selec 0/1 Bremsenpraefaktor darf nicht ausgewandert werden (Core NEW, BE variablen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294464885d);   //Src tq ref.val. selec 0/1 (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901761d);   //Src tq ref.val. selec 0/1
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //Src tq ref.val. selec 0/1
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294925312d);   //Start val. n comp ((Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907861d);   //Src tq ref.val. selec 0/1
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //Src tq ref.val. selec 0/1
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //Ext.Synch. time >  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //Ext.Synch. time >  (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //Gain of torque ref. val. (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //Src P limit mot. Reg   (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //Src tq ref.val. selec 0/1  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //Gain of torque ref. val. (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //Gain of torque ref. val. (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //Gain of torque ref. val. (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //Start value for curve   (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //Ramp end acceleratio (Core NEW, Aus StW 435625)
                        }
                    }
                    if (permissibleMotorCurrent == 21)       //Seite 41
                    {
                        // Preset 21 adds break and overload links. In the 2000 block it links the
                        // most indices of any preset.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        if (maxOpFreq == 1000)
                        {
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 21 Nm 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            // Code 458 is filled from 1 to 13. The values 17 and 16 at indices 4
                            // and 5 pair with the 2994 writes at 17 and 16 below. No 105 entry is
                            // linked.
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 17d);      //MCTRL-CInh2 (Null) (Core NEW, Bruchabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 16d);      //MCTRL-CInh1 (Null) (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 70d);      //MCTRL-Active jog Setp. 1
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 71d);      //MCTRL-Active jog Setp. 2
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 72d);      //MCTRL-Active jog Setp. 3
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 103d);    //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 15d);     //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 13, 150d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            dependencyFacade.SetValue(iBaseCode + 620, 14, 1003d);    //Comp. torque speed contr.
                            dependencyFacade.SetValue(iBaseCode + 620, 15, 1016d);    //Speed ctrl. with accel.comp.
                            dependencyFacade.SetValue(iBaseCode + 620, 18, 1000d);    //Filtered speed setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 21, 1000d);   //Setpoint banner (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 22, 1001d);   //Setpoint banner drive (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            // 700 index 7 is linked to 20010 here. Every other 1000 block uses a
                            // 16000-series value there.
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 20010d);   //PCTRL1-n-Set1 (Null::::: much higher draft speed currently)
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 20013d);   //Scaling Jog spd2 (Null)
                            // 701 indices 4, 8, 9 and 10 use 20003, 20004, 20001 and 20002 from
                            // the 20000 series. Index 3 is not written and stays at zero.
                            dependencyFacade.SetValue(iBaseCode + 701, 4, 20003d);   //WCTRL-Torque setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 20004d);   //WCTRL-Torque limit for reg (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 9, 20001d);   //WCTRL-Scal.n-ctrl.output (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 10, 20002d);  //MM-Torque setpoint through n-ctrl. (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)
                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            // The 2994 writes here cover 150, 16, 17, 70, 71, 72, 104, 106, 15 and
                            // 103. Index 105 keeps its earlier value.
                            dependencyFacade.SetValue(iBaseCode + 2994, 16, 1703961);    //Process data object 1 of TPD 1 (Core NEW, Bruchabschaltung, CInh zw min max)
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 1048601);  //Process data object 2 of TPD 1 (Core NEW, Schlupfkompensation)

                            dependencyFacade.SetValue(iBaseCode + 2994, 70, 1179747);   //Jog1 (Core NEW, Ist-Drehzahl einwandern)
                            dependencyFacade.SetValue(iBaseCode + 2994, 71, 2621539);   //Jog2 (Core NEW)
                            dependencyFacade.SetValue(iBaseCode + 2994, 72, 131171);   //Jog3 (Core NEW)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 786531);   //MCTRL1-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 2359395);   //MCTRL1-drive optimization
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131097);    //Aged nominally
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 524313);   //MCTRL1-Canopen
                                                                                        // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 4227967648u);   //UCH CTRL SW Enable (Core NEW, FehlerZStat angepasst)   //ZB5.6.1.4.8, backworkward participation
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957u);//DC-bus optimization
                            // Indices 201 to 205 take the same values as in preset 10's 1000
                            // block.
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 480597);    //Switch-off thr. Emerg. qu
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291297360u);//Max. switch-off delay
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294901760);//Switch-off message response
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//Heavy-duty operation resp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294901760);//Heavy-duty op. threshold
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67261781);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null
                        }
                        if (maxOpFreq == 2000)
                        {
                            // Indices 1 to 3 of code 458 are left untouched.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   // Ohne Zentral Seite. 21 Nm 2000V phase 4
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            //MCTRL
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH) Null active but bus link for StW in C2994 (647929)
                            // Every index from 4 to 16 of code 458 is written, so only 17 to 39
                            // stay at zero from the loop.
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 17d);      //MCTRL-CInh2 (Aged nC-Port 1Q1 - CInH) (Core NEW, Bruchabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 16d);      //(Core NEW, Ueberlastabschaltung)
                            // The values 19 and 20 pair with the 2994 writes at indices 19 and 20
                            // below.
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 19d);
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 20d);
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 103d);    //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 104d);    //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 106d);    //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 70d);      //MCTRL-Active jog Setp. 1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 458, 13, 71d);      //MCTRL-Active jog Setp. 2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 458, 14, 72d);      //MCTRL-Active jog Setp. 3 (Core NEW, Traverse, sims != 0 )
                            dependencyFacade.SetValue(iBaseCode + 458, 15, 74d);      //MCTRL-Activate torque prot.(Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 458, 16, 153d);    //MCTRL-Setp.cancel./Trip set
                            //614
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt   (ncompb test 1001 to 1105)
                            dependencyFacade.SetValue(iBaseCode + 620, 14, 1105d);    //Comp. torque speed contr.
                            dependencyFacade.SetValue(iBaseCode + 620, 15, 1104d);    //Speed ctrl. with accel.comp.
                            // 620 indices 16, 17, 19 to 21 and 45 to 48 are linked only in this
                            // block.
                            dependencyFacade.SetValue(iBaseCode + 620, 16, 1106d);
                            dependencyFacade.SetValue(iBaseCode + 620, 17, 1107d);
                            dependencyFacade.SetValue(iBaseCode + 620, 18, 1100d);    //Filtered speed setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 620, 19, 1101d);
                            dependencyFacade.SetValue(iBaseCode + 620, 20, 1102d);
                            dependencyFacade.SetValue(iBaseCode + 620, 21, 1109d);
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2
                            dependencyFacade.SetValue(iBaseCode + 620, 45, 1110d);
                            dependencyFacade.SetValue(iBaseCode + 620, 46, 1111d);
                            dependencyFacade.SetValue(iBaseCode + 620, 47, 1112d);
                            // Index 48 is the highest 620 index any preset writes. The reset loop
                            // stops exactly there.
                            dependencyFacade.SetValue(iBaseCode + 620, 48, 1113d);
                                                                                     //621
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 21, 1101d);   //Setpoint banner (Core NEW, crawlspeed - magnetic brake)
                            dependencyFacade.SetValue(iBaseCode + 621, 22, 1100d);    //Setpoint banner drive (Core NEW, crawlspeed - magnetic brake)
                            // 621 indices 23 to 28 and 102 to 109 are linked only in this block.
                            dependencyFacade.SetValue(iBaseCode + 621, 23, 1102d);    //A2 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 24, 1103d);    //A3 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 25, 1104d);    //A4 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 26, 1105d);    //A5 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 27, 1106d);    //A6 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 28, 1107d);    //A7 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1111d);   //A1
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3
                            dependencyFacade.SetValue(iBaseCode + 621, 102, 1109d);    //s2 actpt CInh@Bremslueftendes Signal (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 621, 103, 1110d);    //s3 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 104, 1112d);    //s5 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 105, 1113d);    //s6 actpt (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 106, 1114d);    //r1 state (Core NEW, Ueberlastabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 621, 107, 1116d);    //r3 state (Core NEW)
                            dependencyFacade.SetValue(iBaseCode + 621, 108, 1115d);    //r2 state (Core NEW, Ueberlastabschaltung)
                            // Index 109 is the highest 621 index any preset writes. The reset loop
                            // stops exactly there.
                            dependencyFacade.SetValue(iBaseCode + 621, 109, 1117d);    //r4 state (Core NEW, Ueberlastabschaltung)
                                                                                      //622
                            dependencyFacade.SetValue(iBaseCode + 622, 1, 1100d);    //s1 actpt (nCompb 622, 1, 1100 technologyMonitoringEnable > weitere 620, 621 - monitor parameter)
                            // 622 indices 1 and 2 are linked to non-zero values only in this
                            // preset. The other 2000 blocks write index 1 as 0 or leave it zero.
                            dependencyFacade.SetValue(iBaseCode + 622, 2, 1101d);    //s2 actpt CInh@Bremslueftendes Signal EV an (Core NEW, Stillstellkontrolle)
                                                                                    //710
                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            // Code 710 is linked mainly to 20000-series values here. The other
                            // 2000 blocks use mostly 16000-series values at indices 3 to 5.
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 20012d);   //Scaling Jog spd1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 20013d);   //Scaling Jog spd2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 20010d);   //PCTRL-n-set2 (Core NEW, Traverse) (test TBCTRL - nComp Tr. 16000)
                            dependencyFacade.SetValue(iBaseCode + 710, 6, 20011d);    //PCTRL-Final position (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 7, 20029d);    //PCTRL-Position 1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 8, 20030d);    //PCTRL-Position 2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 710, 9, 20026d);   //ConnectBus_1_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 10, 20027d);   //ConnectBus_2_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 11, 20028d);   //ConnectBus_3_OUT (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 21, 20014d);    //WCTRL-Fall speed Utorq<U Treg [nComp] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 710, 22, 20015d);    //WCTRL-Fall speed Utorq>=U Treg [nComp] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                                                                                    //711
                            dependencyFacade.SetValue(iBaseCode + 711, 1, 20003d);    //PCTRL1-Start positioning (Core NEW, Stillstellkontrolle)
                            // Every 711 index from 1 to 29 is written in this block.
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 711, 3, 20005d);   //WCTRL-Torque setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 4, 20004d);   //WCTRL-Torque limit for reg (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 5, 20001d);   //WCTRL-Scal.n-ctrl.output (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 6, 20002d);   //MM-Torque setpoint through n-ctrl. (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 7, 20006d);   //MM-In n setpoint through n-ctrl. (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 8, 20007d);   //MM-Upper switching level (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 9, 20008d);   //MM-Lower switching level (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 10, 20009d);   //MM-Torque level control < n switching limit (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                            dependencyFacade.SetValue(iBaseCode + 711, 12, 20014d);   //WCTRL-Torque setpoint (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 13, 20015d);   //WCTRL-Torque limit for reg (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 14, 20016d);    //nComp.S.Sw.Lev.Offset (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 15, 20017d);   //PCTRL-n-Set1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 16, 20018d);   //PCTRL-n-Set2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 17, 20019d);   //PCTRL-Synch-posi.detect activated (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 18, 20020d);  //PCTRL-Synch-posi. is detected (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 19, 20021d);   //PCTRL-Comp synch.period (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 20, 20022d);   //PCTRL-Max. { edge failure} counter (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 21, 20023d);  //PCTRL-Synch-posi detect. edge (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 22, 20024d);   //PCTRL-Devi n comp out (nSynchX nSetX) (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 23, 20025d);   //PCTRL2-Site detected (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 24, 20026d);   //PCTRL-Initiator to cancel posi (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 25, 20027d);   //PCTRL-Fixed n comp. < resynch.speed (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 26, 20028d);   //PCTRL-no motion detection (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 711, 27, 20029d);   //WCTRL-Site detected (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 28, 20030d);   //WCTRL-Initiator to cancel posi [nComp] (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 711, 29, 20031d);   //not Null (Core NEW, Stillstellkontrolle)
                                                                                     //712
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 20000d);   //TBMot2A1-Analog output (Core NEW, Stillstellkontrolle)

                            //C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally
                            // 2994 indices 16, 17, 19 and 20 pair with the 458 values 16, 17, 19
                            // and 20 above. Index 105 is not written.
                            dependencyFacade.SetValue(iBaseCode + 2994, 16, 4718603d);    //Process data object 1 of TPD 1 (Core NEW, Schlupfkompensation)
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 3538955d);    //Process data object 2 of TPD 1 (Core NEW, Bruchabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 2994, 19, 10223627d);   //Process data object 3 of TPD 1 (Core NEW, Schlupfkompensation)
                            dependencyFacade.SetValue(iBaseCode + 2994, 20, 9043979d);    //Process data object 4 of TPD 1 (Core NEW, Bruchabschaltung)
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 1048587d);   //MCTRL1-Canopen (Core NEW, Schlupfkompensation)
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 1179839d);    //MCTRL1-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1966271d);   //MCTRL1-drive optimization
                            dependencyFacade.SetValue(iBaseCode + 2994, 70, 2621631d);    //Jog1 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2994, 71, 4849855d);    //Jog2 (Core NEW, Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2994, 72, 191d);    //Jog3 (Core NEW, Ist Drehzahl nach Pkt einwandern STIFT anlegen)
                            dependencyFacade.SetValue(iBaseCode + 2994, 74, 6815935d);    //Activate torque prot (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out

                            // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            // 2995 indices 18, 19, 23 and 25 are written only in this block. Index
                            // 114 is not written and keeps its earlier value.
                            dependencyFacade.SetValue(iBaseCode + 2995, 18, 4294923605d);   //Size of TPD 1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 19, 4294923605d);   //Size of RPD 1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 21, 4282340693d);   //Size TPD 2 (Core NEW, Bremsmonitoring mit Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2995, 23, 4294923605d);   //Size RPD 2 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 25, 4278277461d);   //Size of TPD 3 (Core NEW, Bremsmonitoring mit Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2995, 27, 4280243541d);   //Ruckfreie Sollverarb val1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 63, 4294967295d);   //Ausgewanderter Ist-Dreh (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 64, 4294967295d);   //Ausgewanderter Ist-Dreh (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 65, 4294902783d);   //Ausgewanderter Ist-Dreh (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 66, 4294967253d);   //Ausgewanderter Ist-Dreh (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 67, 4294901765d);   //Ausgewanderter Ist-Dreh  (Core NEW, Setzt nach Traverse zurück)
                            // Index 109 has the same value as in the 2000 block of preset 20.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 109216d);   //UCH CTRL SW Enable (Core NEW, FehlerZStat angepasst)   //ZB5.6.1.4.8, backworkward participation
                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);    //UCH drv.power opt.gain     (Core NEW, Fang Profil Traverse)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924287d);   //Ruckschwing.ext.scal. (Core NEW, Ruckschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923775d);   //Ruckschwing.ext.scal. val1 (Core NEW, Ruckschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294967157d);   //Ext.Synch. time >< (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294967295d);   //Ext.Synch. time >< (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 524287d);   //Src tq ref.val. selec 0/1 (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 65535d);   //Src tq ref.val. selec 0/1 Bremsenpraefaktor (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294508543d);   //Src tq ref.val. selec 0/1 (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901763d);   //Src tq ref.val. selec 0/1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //Src tq ref.val. selec 0/1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294966272d);   //Start val. n comp (Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907903d);   //Src tq ref.val. selec 0/1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //Src tq ref.val. selec 0/1 (Core NEW, Setzt nach Traverse zurück)
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //Ext.Synch. time >< (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //Ext.Synch. time >< (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //Gain of torque ref. val. (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //Src P limit mot. Reg (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //Start value for curve (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //Gain of torque ref. val. (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //Gain of torque ref. val. (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //Gain of torque ref. val. (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //Start value for curve (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //Ramp end acceleration (Core NEW, Aus StW 435625)
                        }
                    }
                    if (permissibleMotorCurrent == 30)
                    {
                        // Presets 30 and 40 share one layout. Many of their 16000-series link
                        // values differ by 48 between the two.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        if (maxOpFreq == 1000)
                        {
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 30 Nm 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 106d);     //MCTRL-Activate torque prot.
                            // The values 120 and 123 pair with the 2994 writes at 120 and 123
                            // below. Preset 40 uses 126 and 127 instead. Because 2994 is never
                            // cleared, switching between 30 and 40 leaves the other preset's pair
                            // in 2994.
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 120d);      //MCTRL-ClrPres11 (Null) (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 123d);      //MCTRL-ClrPres12 (Null) (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 150d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            // 620 indices 3 and 4 carry 1003 and 1016, the values presets 20 and
                            // 21 link at indices 14 and 15. Preset 40 places them at 23 and 24
                            // (each index plus 20).
                            dependencyFacade.SetValue(iBaseCode + 620, 3, 1003d);    // nnp
                            dependencyFacade.SetValue(iBaseCode + 620, 4, 1016d);    // nnp

                            dependencyFacade.SetValue(iBaseCode + 620, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            // 700 index 1 is linked to 16002 here, not the 20005 used by the other
                            // 1000 blocks. Index 2 keeps 20005.
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 16003d);
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 16002d);
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 20013d);   //Scaling Jog spd2 (Null)
                            // Index 8 of 700 gets 16000 in both preset 30 and preset 40.
                            dependencyFacade.SetValue(iBaseCode + 700, 8, 16000d);    //S2/S4 Lin.ramp1 hw.trq lim (Core NEW, Limit) Sollwert 0V->100% 2 V -> 50% 10V -> 0%

                            // Preset 40 writes each of these 701 values plus 48 at the same index.
                            // For example, index 4 gets 16024 here and 16072 in preset 40, and
                            // index 6 gets 16021 here and 16069 there.
                            dependencyFacade.SetValue(iBaseCode + 701, 3, 16000d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 4, 16024d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 16028d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 9, 16025d);    //WCTRL-Scal.n-ctrl.output (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 10, 16026d);  //MM-Torque setpoint through n-ctrl. (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 21, 16002d);    //Comp. torque speed contr.(Core NEW, Doppelbremsung Momentensollwert MS vor DB-Messung)
                            dependencyFacade.SetValue(iBaseCode + 701, 22, 16003d);    //Speed ctrl. with accel.comp.(Core NEW, Doppelbremsung Momentensollwert MS vor DB-Messung)
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 6, 16021d);    //not Null (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)

                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            // The 2994 writes here cover 150, 103, 104, 105, 106, 120, 123, 17 and
                            // 15. Index 15 gets 131093 and index 17 gets 524309, as in preset 40.
                            // Presets 10, 12 and 14 write 131097 and 524313.
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 4325397);    //MCTRL1-Canopen (Core NEW, Doppelbremsung ClrPres11 (Null))
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 524387);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 3932181);    //Trip Reset (Core NEW, Doppelbremsung ClrPres12 (Null))
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1572963);   //MCTRL1-drive optimization
                            dependencyFacade.SetValue(iBaseCode + 2994, 120, 1179669);    //ClrPres11 (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 2994, 123, 131193);    //ClrPres12 (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 524309);    //Process data object 2 of TPD 1 (Core NEW, Doppelbremsung ClrPres11 (Null))
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131093);     //Aged nominally
                                                                                         // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 4229933728u);              //UCH CTRL SW Enable (Core NEW, FehlerZStat angepasst) //ZB5.6.1.4.8, backworkward participation
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957u);//DC-bus optimization
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 480597);    //Switch-off thr. Emerg. qu
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291297360u);//Max. switch-off delay
                            // Index 203 gets 4294903040 only in presets 30 and 40.
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294903040u);	//Bremslueftung in Res 0 (Core NEW, vorher 4294901761 in StW 448229))
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//Heavy-duty operation resp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294901760);//Heavy-duty op. threshold
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67261781);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null
                        }
                        if (maxOpFreq == 2000)
                        {
                            // Indices 1 to 3 of code 458 are left untouched.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 30 Nm 2000V phase 4
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            //MCTRL
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH) Null active but bus link for StW in C2994 (647929)
                            // Code 458 is filled from 4 to 13. The value 72 at index 13 pairs with
                            // the 2994 write at index 72 further down.
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 120d);    //MCTRL-ClrPres11 (Null) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 123d);     //MCTRL-ClrPres12 (Null) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 153d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 458, 13, 72d);     //MCTRL-Active jog Setp. 3 (Core New, Doppelbremsung MS abheben)
                                                                                    //614
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt     (ncompb test 1001 to 1105)
                            // 620 index 3 gets 1117 here. Preset 40 puts the same value at index
                            // 23.
                            dependencyFacade.SetValue(iBaseCode + 620, 3, 1117d);    //WCtrl1.S.Cur.Set (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 18, 1111d);   //CInh2 active (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 19, 1113d);   //Charge S3 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 20, 1112d);   //S3 active (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1           CInH
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1   CInH
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2   CInH
                                                                                     //621
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            // 621 indices 5 to 19 carry a run of 15 values. Preset 40 writes the
                            // same run at indices 61 to 75, each index plus 56: 5 becomes 61 and
                            // 19 becomes 75.
                            dependencyFacade.SetValue(iBaseCode + 621, 5, 1100d);    //A2 actpt     (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 6, 1122d);    //Motor encoder position resolution (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 7, 1123d);    //esa.ReError3 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 8, 1102d);    //A3 actpt    (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 9, 1101d);    //Setpoint banner (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 10, 16004d);   //nCtrl.St.LCurThr (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 11, 16005d);   //nCtrl.St.Si (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 12, 16006d);   //nCtrl.St.DeBounce (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 13, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 14, 1113d);   //Charge S3 (Core NEW, Doppelbremsung geändert von 16013)
                            dependencyFacade.SetValue(iBaseCode + 621, 15, 1111d);   //CInh2 active (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 16, 1105d);    //A0 actpt     (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 17, 16003d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 18, 16002d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 19, 1103d);   //PID1           CInH    (Core NEW, geändert von 1106)
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1106d);   //nom. mot.current CInH Vor Gk-Messung (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3
                                                                                     //622
                            dependencyFacade.SetValue(iBaseCode + 622, 9, 1101d);      //s3 actpt (Core NEW, Doppelbremsung)
                                                                                    //710
                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            // 710 indices 9, 10 and 11 are not written in this block. The other
                            // 2000 blocks link them to 20026 to 20028, so here they stay at zero
                            // from the reset.
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 20013d);   //Scaling Jog spd2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 16000d);   //PCTRL-n-set2 (test TBCTRL - nComp Tr. 16000)
                            // Preset 40 links 16105 at 710 index 21 instead of 16003.
                            dependencyFacade.SetValue(iBaseCode + 710, 21, 16003d);   //PCTRL1-n-Set1 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                                                                                    //711
                            dependencyFacade.SetValue(iBaseCode + 711, 1, 16016d);    //PCTRL1-Start positioning (Core NEW) Bremslueftender Sollwert, gleichzeitig pkt1>16000 bis 16102 (siehe 710, 5)
                            // Each 711 value in this block, except those from 16002 to 16005, is
                            // 48 lower than the value preset 40 writes at the same index. For
                            // example, index 2 gets 16024 here and 16072 there, and index 41 gets
                            // 16013 here and 16061 there.
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16024d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 711, 3, 16005d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                            dependencyFacade.SetValue(iBaseCode + 711, 12, 16002d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 13, 16003d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 15, 16026d);   //PCTRL-n-Set1 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 16, 16025d);   //PCTRL-n-Set2 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 18, 16022d);  //PCTRL-Synch-posi.detect activated (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 21, 16023d);  //PCTRL-Synch-posi. is detected (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 23, 16004d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 26, 16021d);   //PCTRL-Initiator to cancel posi (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 41, 16013d);   //IpComp.nDemand (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 42, 16014d);   //IpComp.nDemand/dt (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 43, 16015d);   //IpComp.Ramp.nDemand/dt (VelCtrl2RS) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 45, 16017d);   //Ramp.IpComp.Vel.nDemand/dt (VelCtrl End RS) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 46, 16018d);   //Ramp.IpComp.Vel.nDemand/dt (VelCtrl End RS) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 47, 16019d);   //Vel.nDemand/dt (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 48, 16020d);   //Vel.nDemand/dt (Core NEW, Doppelbremsung)
                                                                                     //TB8200 Motorcontrol
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 16000d);        //TBMot2A1-Analog output

                            //  C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally

                            // The 2994 writes here cover 15, 17, 103, 104, 105, 106, 120, 123, 153
                            // and 72. Presets 30 and 40 share the values for 17, 104 and 105 in
                            // the 2000 block.
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 1048587d);     //CINH2 (sub2007, reset to nOut, CROS:"illegal modified parameter = 40% torque" SM:"Error Param/Data Mod" )
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 3276811d);   //DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 393407d);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 2228235d);    //Trip Reset      (StW 448229)
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1474751d);   //MCTRL1-drive optimization
                            // Indices 120 and 123 here correspond to 126 and 127 in preset 40.
                            dependencyFacade.SetValue(iBaseCode + 2994, 120, 5767179d);   //Enable option (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2994, 123, 2752703d);   //Enable option (Core NEW, Doppelbremsung)

                            //  2000 V Spannungsklasse + HighLine
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out
                            // Index 72 pairs with the 458 value 72 at index 13.
                            dependencyFacade.SetValue(iBaseCode + 2994, 72, 5636287d);    //Dc-test time (Core NEW, Doppelbremsung)

                            // This block writes 2995 index 66 and indices 150 to 158. It does not
                            // write index 27, which keeps its earlier value.
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 21, 4278998357d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 66, 4294901823d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            // Index 109 has the same value as in the 2000 blocks of presets 10 and
                            // 40.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 941206176d);   //UCH CTRL SW Enable   (participation changed intentially to undo backward participation)

                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);     //UCH drv.power opt.gain   (Core NEW, n-Differenzierer)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924277d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            dependencyFacade.SetValue(iBaseCode + 2995, 114, 4294071637d);   //force Null  (Core NEW, Ruckfreie Sollwertverarbeitung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923775d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 150, 4294923605d);   //force Null (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 151, 4294071637d);   //force Null (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 156, 4294967295d);   //force Null (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 157, 4294934525d);   //force Null (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 158, 4294923526d);   //force Null (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294957045d);   //force Null   (Core NEW, BUS 2 DRV-PID3-n formatieren)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294923605d);   //force Null   (Core NEW, Hochlaufgeber)
                            // Presets 30 and 40 share the values for 216 and 217. Presets 10 to 21
                            // use other values.
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 638047733d);   //Src for n nComp d/dt  (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 23927d);   //Thd nComp d/dt Vel triggr   (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294505845d);   //Src tq ref.val. selec 0/1  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901763d);   //force Null  
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294958080d);   //force Null  (Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907231d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //force Null  (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //force Null  (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //force Null  (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //force Null  (Core NEW, Aus StW 435625)
                        }
                    }
                    if (permissibleMotorCurrent == 40)
                    {
                        // Preset 40 mirrors preset 30. It uses different 458 and 2994 indices for
                        // the reset pair and shifted link indices and values.
                        double maxOpFreq = Convert.ToDouble(dependencyFacade.GetValue(iBaseCode + 0x5, 0));
                        if (maxOpFreq == 1000)
                        {
                            for (int index = 1; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 40 Nm 1000V phase 1
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            dependencyFacade.SetValue(iBaseCode + 458, 1, 100d);     //MCTRL-Drive preset
                            dependencyFacade.SetValue(iBaseCode + 458, 2, 101d);     //MCTRL-Pos. start
                            dependencyFacade.SetValue(iBaseCode + 458, 3, 102d);     //MCTRL-Emerg.quickstop
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 106d);     //MCTRL-Activate torque prot.
                            // The values 126 and 127 pair with the 2994 writes at 126 and 127
                            // below, in place of preset 30's 120 and 123.
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 126d);      //MCTRL-ClrPres21 (Null) (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 127d);      //MCTRL-ClrPres22 (Null) (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 17d);      //MCTRL-CInh2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 150d);    //MCTRL-Setp.cancel./Trip set
                                                                                    //614
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1003d);    //Inverter output freq. (nOut)
                            // These are preset 30's 620 indices 3, 4 and 2, each plus 20.
                            dependencyFacade.SetValue(iBaseCode + 620, 23, 1003d);    // nnp
                            dependencyFacade.SetValue(iBaseCode + 620, 24, 1016d);    // nnp
                            dependencyFacade.SetValue(iBaseCode + 620, 22, 1000d);    //Setpoint banner
                                                                                     //621
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1001d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1000d);    //Setpoint banner
                            dependencyFacade.SetValue(iBaseCode + 700, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            // 700 index 2 is linked to 16104 here instead of the usual 20005.
                            // Index 7 gets 16105, the same value 710 index 21 gets in the 2000
                            // block.
                            dependencyFacade.SetValue(iBaseCode + 700, 7, 16105d);    //Scaling Jog spd1 (Core NEW, Limit) Sollwert 0V->100% 2 V -> 50% 10V -> 0%
                            dependencyFacade.SetValue(iBaseCode + 700, 2, 16104d);    //Setp.tor.lim.reg.dr.00 Sollwert 0V->100% 2 V -> 50% 10V -> 0%
                            dependencyFacade.SetValue(iBaseCode + 700, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 4, 20013d);   //Scaling Jog spd2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 700, 8, 16000d);    //S2/S4 Lin.ramp1 hw.trq lim (Core NEW, Limit) Sollwert 0V->100% 2 V -> 50% 10V -> 0%

                            dependencyFacade.SetValue(iBaseCode + 701, 3, 16000d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            // These 701 values are preset 30's values plus 48 at the same indices.
                            dependencyFacade.SetValue(iBaseCode + 701, 4, 16072d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 8, 16076d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 9, 16073d);    //WCTRL-Scal.n-ctrl.output (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 10, 16074d);  //MM-Torque setpoint through n-ctrl. (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 21, 16002d);    // MS nach DB Test vor Sollwert (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 22, 16003d);    // MS nach DB Test vor Sollwer (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 701, 2, 16008d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 701, 6, 16069d);    //not Null (Core NEW, Stillstellkontrolle)
                            dependencyFacade.SetValue(iBaseCode + 701, 34, 20000d);  //tbMoment.MomIn.CLTQ (Null)
                                                                                    // C2908
                            dependencyFacade.SetValue(iBaseCode + 2994, 150, 131124);    //Disable option saf. switch-off
                            // The 2994 writes here cover 150, 103, 104, 105, 106, 126, 127, 17 and
                            // 15. Apart from 126 and 127 replacing 120 and 123, the values match
                            // preset 30's 1000 block.
                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 4325397);    //MCTRL1-Canopen (Core NEW, Doppelbremsung ClrPres21 (Null))
                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 524387);    //Quick stop
                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 3932181);    //Trip Reset (Core NEW, Doppelbremsung ClrPres22 (Null))
                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1572963);   //MCTRL1-drive optimization
                            dependencyFacade.SetValue(iBaseCode + 2994, 126, 1179669);   //ClrPres21 (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 2994, 127, 131193);   //ClrPres22 (Core NEW, Aufzugsreset über Fehlerspeicher-Clear)
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 524309);    //Process data object 2 of TPD 1 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 131093);     //Aged nominally
                                                                                      // C2950
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 4229933728u);   //UCH CTRL SW Enable (Core NEW, FehlerZStat angepasst)    //ZB5.6.1.4.8, backworkward participation
                            dependencyFacade.SetValue(iBaseCode + 2995, 165, 4294923605u);               //Size RPD 3 (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 166, 87381);                   //Realtime datum R3 offs (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 167, 939349);                   //Realtime format  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 168, 4294923605u);               //Trigger accel  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 169, 4294923605u);                    //Trigger decel  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 170, 4294901761u);                    //Trigger speed  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 171, 4294901760u);                    //Trigger level  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 172, 4294901844u);               //Trigger on acceleration enable  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 173, 4294901760u);               //Trigger speed on (Core NEW, Doppelbremsungsmessung)
                            // Indices 210 and 211 are written again at the end of this block. The
                            // later value is the one left in place: 210 ends at 4294903125, and
                            // 211 gets 4294923589 both times.
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294919509u);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589u);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 200, 4244591957u);//DC-bus optimization
                            dependencyFacade.SetValue(iBaseCode + 2995, 201, 480597);    //Switch-off thr. Emerg. qu
                            dependencyFacade.SetValue(iBaseCode + 2995, 202, 4291297360u);//Max. switch-off delay
                            dependencyFacade.SetValue(iBaseCode + 2995, 203, 4294903040u);	//Bremslueftung in Res 0
                            dependencyFacade.SetValue(iBaseCode + 2995, 204, 4294901760);//Heavy-duty operation resp.
                            dependencyFacade.SetValue(iBaseCode + 2995, 205, 4294901760);//Heavy-duty op. threshold
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67261781);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 105, 4294923765);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 207, 4294925653);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 208, 4294924287);//force Null
                            // This second write to index 210 replaces the 4294919509 written
                            // earlier in this block.
                            dependencyFacade.SetValue(iBaseCode + 2995, 210, 4294903125);//force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 211, 4294923589);//force Null
                        }
                        if (maxOpFreq == 2000)
                        {
                            // Indices 1 to 3 of code 458 are left untouched.
                            for (int index = 4; index < 40; index++) //leitsollwertaufbereitung
                            {   //Ohne Zentral Seite 40 Nm 2000V phase 4
                                dependencyFacade.SetValue(iBaseCode + 458, index, 0d);
                            }
                            // Code 458 is filled from 4 to 13. The values pair with the 2994
                            // writes at 15, 17, 105, 103, 104, 106, 126, 127, 153 and 72.
                            dependencyFacade.SetValue(iBaseCode + 458, 4, 15d);      //MCTRL-CInh1 (Aged nC-Port 1Q1 - CInH) Null active but bus link for StW in C2994 (647929)
                            dependencyFacade.SetValue(iBaseCode + 458, 5, 17d);      //MCTRL-CInh2 (Aged nC-Port 1Q1 - CInH)
                            dependencyFacade.SetValue(iBaseCode + 458, 6, 105d);     //MCTRL-Trip Reset
                            dependencyFacade.SetValue(iBaseCode + 458, 7, 103d);     //MCTRL-DC-injection brake
                            dependencyFacade.SetValue(iBaseCode + 458, 8, 104d);     //MCTRL-Quick stop
                            dependencyFacade.SetValue(iBaseCode + 458, 9, 106d);     //MCTRL-Activate torque prot.
                            dependencyFacade.SetValue(iBaseCode + 458, 10, 126d);    //MCTRL-ClrPres21 (Null) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 458, 11, 127d);     //MCTRL-ClrPres22 (Null) (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 458, 12, 153d);    //MCTRL-Setp.cancel./Trip set
                            dependencyFacade.SetValue(iBaseCode + 458, 13, 72d);     //MCTRL-Active jog Setp. 3 (Core New, Doppelbremsung MS abheben)
                                                                                    //614
                            dependencyFacade.SetValue(iBaseCode + 620, 1, 1105d);    //A0 actpt   (ncompb test 1001 to 1105)
                            // Compared with preset 30, the value 1117 moves from 620 index 3 to
                            // index 23, and index 26 is added.
                            dependencyFacade.SetValue(iBaseCode + 620, 18, 1111d);    //CInh2 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 19, 1113d);    //S3 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 20, 1112d);    //S5 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 23, 1117d);    //WCtrl1.S.Cur.Set (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 26, 1105d);    //A0 actpt     (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 620, 38, 1103d);    //PID1           CInH    (Core NEW, geändert von 1106)
                            dependencyFacade.SetValue(iBaseCode + 620, 39, 1105d);    //IndusSerBus1   CInH
                            dependencyFacade.SetValue(iBaseCode + 620, 40, 1103d);    //IndusSerBus2   CInH
                                                                                     //621
                            dependencyFacade.SetValue(iBaseCode + 621, 1, 1100d);    //Setpoint banner drive
                            dependencyFacade.SetValue(iBaseCode + 621, 2, 1101d);    //Setpoint banner
                            // Indices 61 to 75 hold the same run preset 30 writes at 5 to 19.
                            dependencyFacade.SetValue(iBaseCode + 621, 61, 1100d);    //A2 actpt     (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 62, 1122d);    //Motor encoder position resolution (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 63, 1123d);    //esa.ReError3 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 64, 1102d);    //A3 actpt    (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 65, 1101d);    //Setpoint banner (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 66, 16004d);   //nCtrl.St.LCurThr (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 67, 16005d);   //nCtrl.St.Si (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 68, 16006d);   //nCtrl.St.DeBounce (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 69, 1118d);    //A2 actpt    (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 70, 1113d);    //Charge S3 (Core NEW, Doppelbremsung geändert von 16013)
                            dependencyFacade.SetValue(iBaseCode + 621, 71, 1111d);    //CInh2 active (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 72, 1105d);    //A0 actpt     (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 73, 16003d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 74, 16002d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 75, 1103d);   //PID1           CInH    (Core NEW, geändert von 1106)
                            dependencyFacade.SetValue(iBaseCode + 621, 99, 1118d);    //A2
                            dependencyFacade.SetValue(iBaseCode + 621, 100, 1106d);   //nom. mot.current CInH Vor Gk-Messung (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 621, 101, 1108d);   //A3
                                                                                     //622
                            dependencyFacade.SetValue(iBaseCode + 622, 12, 1101d);    //s3 actpt (Core NEW, Doppelbremsung)
                                                                                    //710
                            dependencyFacade.SetValue(iBaseCode + 710, 1, 20005d);   //Setp.tor.lim.mot.dr.00 (Null)
                            // As in preset 30, 710 indices 9, 10 and 11 are not written and stay
                            // at zero.
                            dependencyFacade.SetValue(iBaseCode + 710, 2, 20005d);   //Setp.tor.lim.reg.dr.00 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 3, 20012d);   //Scaling Jog spd1 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 4, 20013d);   //Scaling Jog spd2 (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 5, 16000d);   //PCTRL1-n-Set1 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 710, 21, 16105d);    //WCTRL-Fall speed Utorq<U Treg [nComp] (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 710, 27, 20000d);	//PCTRL-Jerk tolerance qu.inh (Null)
                            dependencyFacade.SetValue(iBaseCode + 710, 28, 20000d);	//PCTRL-Tolerance band qu.inh (Null)
                                                                                    //711
                            dependencyFacade.SetValue(iBaseCode + 711, 1, 16064d);    //PCTRL1-Start positioning (Core NEW)
                            // These 711 values are preset 30's values plus 48, except those from
                            // 16002 to 16005, which are the same in both.
                            dependencyFacade.SetValue(iBaseCode + 711, 2, 16072d);   //TB92-Switching frequency
                            dependencyFacade.SetValue(iBaseCode + 711, 3, 16005d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 11, 20000d);	//ConnectBus_1_IN (Null)
                            dependencyFacade.SetValue(iBaseCode + 711, 12, 16002d);   //WCTRL-Torque setpoint (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 13, 16003d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 15, 16074d);   //PCTRL-Position 2 (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 16, 16073d);   //nComp.S.Sw.Lev.Offset (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 18, 16070d);  //WCtrl1.S.Sw.Tor.Set - use for final torque in t_delay (Core NEW, Doppelbremsung) (siehe package 20000, 30, 62, 610, 466)
                            dependencyFacade.SetValue(iBaseCode + 711, 21, 16071d);  //nCtrl.S.Hyst.Up (Core NEW, Doppelbremsung) Null auf 53% (siehe package 20000, 31, 63, 611, 467)
                            dependencyFacade.SetValue(iBaseCode + 711, 23, 16004d);   //WCTRL-Torque limit for reg (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 711, 26, 16069d);   //PCTRL-Initiator to cancel posi (Core NEW, Doppelbremsung) (siehe package 20000, 30, 62, 610, 466)
                            dependencyFacade.SetValue(iBaseCode + 711, 41, 16061d);   //IpComp.nDemand (siehe package 20000, 30, 62, 610, 466) 
                            dependencyFacade.SetValue(iBaseCode + 711, 42, 16062d);   //IpComp.nDemand/dt (siehe package 20000, 30, 62, 610, 466) 
                            dependencyFacade.SetValue(iBaseCode + 711, 43, 16063d);   //IpComp.Ramp.nDemand/dt (VelCtrl2RS) (siehe package 20000, 30, 62, 610, 466)
                            dependencyFacade.SetValue(iBaseCode + 711, 45, 16065d);   //Ramp.IpComp.Vel.nDemand/dt (VelCtrl End RS) ( (siehe package 20000, 30, 62, 610, 466))
                            dependencyFacade.SetValue(iBaseCode + 711, 46, 16066d);   //Ramp.IpComp.Vel.nDemand/dt (VelCtrl End RS) (siehe package 20000, 30, 62, 610, 466)
                            dependencyFacade.SetValue(iBaseCode + 711, 47, 16067d);   //Vel.nDemand/dt (VelCtrl End RS) (siehe package 20000, 30, 62, 610, 466)
                            dependencyFacade.SetValue(iBaseCode + 711, 48, 16068d);   //Vel.nDemand/dt (VelCtrl End RS) (siehe package 20000, 30, 62, 610, 466)
                            // Preset 30 links 16000 here.
                            dependencyFacade.SetValue(iBaseCode + 712, 1, 16003d);        //TBMot2A1-Analog output (Core NEW, Limit MS, 0 V ->100%, 2V -> 50%, 10 V -> 0% )

                            //  C2908
                            //  1000 V Spannungsklasse
                            dependencyFacade.SetValue(iBaseCode + 2994, 15, 11d);    //Aged nominally

                            // The 2994 writes in this block cover 15, 17, 103, 104, 105, 106, 126,
                            // 127, 153 and 72.
                            dependencyFacade.SetValue(iBaseCode + 2994, 17, 1048587d);     //CINH2 (sub2007, reset to nOut, CROS:"illegal modified parameter = 40% torque" SM:"Error Param/Data Mod" )

                            dependencyFacade.SetValue(iBaseCode + 2994, 103, 3276811d);   //MCTRL1-Canopen

                            dependencyFacade.SetValue(iBaseCode + 2994, 104, 393407d);    //Quick stop

                            dependencyFacade.SetValue(iBaseCode + 2994, 105, 2228235d);   //Trip Reset


                            dependencyFacade.SetValue(iBaseCode + 2994, 106, 1474751d);   //MCTRL1-drive optimization


                            // Indices 126 and 127 here correspond to 120 and 123 in preset 30.
                            dependencyFacade.SetValue(iBaseCode + 2994, 126, 5767179d);   //Enable option (Core NEW, Doppelbremsung)
                            dependencyFacade.SetValue(iBaseCode + 2994, 127, 2621631d);   //Enable option (Core NEW, Doppelbremsung)

                            //  2000 V Spannungsklasse + HighLine
                            dependencyFacade.SetValue(iBaseCode + 2994, 153, 102d);    //Src for n nComp d/dt out
                            // Index 72 pairs with the 458 value 72 at index 13.
                            dependencyFacade.SetValue(iBaseCode + 2994, 72, 9175231d);    //Dc-test time (Core NEW, Doppelbremsung)

                            // This block writes 2995 indices 165 to 174 in place of preset 30's
                            // 150 to 158. Like preset 30, it writes no index 27.
                            dependencyFacade.SetValue(iBaseCode + 2995, 17, 67786069d);   //force Null
                            dependencyFacade.SetValue(iBaseCode + 2995, 21, 4278998357d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 66, 4294901823d);   //force Null  (Core NEW, Rückfiltern des Bremsmomentensollwertes)

                            // Same index 109 value as the 2000 blocks of presets 10 and 30.
                            dependencyFacade.SetValue(iBaseCode + 2995, 109, 941206176d);   //UCH CTRL SW Enable1 (StW from 3130081, n-Differenzierer)

                            dependencyFacade.SetValue(iBaseCode + 2995, 110, 0d);     //UCH drv.power opt.gain   (Core NEW, n-Differenzierer)
                            dependencyFacade.SetValue(iBaseCode + 2995, 112, 4294924277d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 114, 4294071637d);   //force Null  (Core NEW, Ruckfreie Sollwertverarbeitung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 115, 4294923775d);   //force Null   (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            // Index 174 is written only in this block.
                            dependencyFacade.SetValue(iBaseCode + 2995, 165, 4294923605d);               //Size RPD 3 (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 166, 21845d);                   //Realtime datum R3 offs (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 167, 152917d);                   //Realtime format  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 168, 4294180863d);               //Trigger accel  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 169, 4294967293d);                    //Trigger decel  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 170, 4294912682d);                    //Trigger speed  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 171, 4294912680d);                    //Trigger level  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 172, 4294945702d);               //Trigger on acceleration enable  (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 173, 4294912680d);               //Trigger speed on (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 174, 4294923527d);               //No speed triggr (Core NEW, Doppelbremsungsmessung)
                            dependencyFacade.SetValue(iBaseCode + 2995, 214, 4294957045d);   //force Null   (Core NEW, BUS 2 DRV-PID3-n formatieren)
                            dependencyFacade.SetValue(iBaseCode + 2995, 215, 4294923605d);   //force Null   (Core NEW, Hochlaufgeber)
                            dependencyFacade.SetValue(iBaseCode + 2995, 216, 638047733d);   //Src for n nComp d/dt  (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 217, 23927d);   //Thd nComp d/dt Vel triggr   (nin Tr, von 2 locations auf Deactive)
                            dependencyFacade.SetValue(iBaseCode + 2995, 218, 4294505845d);   //Src tq ref.val. selec 0/1  (Core NEW, Rückfiltern des Bremsmomentensollwertes)
                            dependencyFacade.SetValue(iBaseCode + 2995, 219, 4294901763d);   //force Null  
                            dependencyFacade.SetValue(iBaseCode + 2995, 220, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 221, 4294958080d);   //force Null  (Core NEW, Rückschwingen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 222, 4294907231d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 223, 4294901760d);   //force Null 
                            dependencyFacade.SetValue(iBaseCode + 2995, 224, 4294964693d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 225, 4294957055d);   //force Null  (Core NEW, Ausklopfen)
                            dependencyFacade.SetValue(iBaseCode + 2995, 226, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 227, 4294924255d);   //force Null  (Core NEW, Begrenzung Leistung im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 228, 4294967295d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 229, 4294923607d);   //force Null  (Core NEW, Gewichtung Drehzahlregelung/max. Drehmoment)
                            dependencyFacade.SetValue(iBaseCode + 2995, 230, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im motorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 231, 4294923605d);   //force Null  (Core NEW, Begrenzung Drehmoment im generatorischen Bereich)
                            dependencyFacade.SetValue(iBaseCode + 2995, 232, 4294901781d);   //force Null  (Core NEW, Störungen Codewort)
                            dependencyFacade.SetValue(iBaseCode + 2995, 233, 4294923775d);   //force Null  (Core NEW, Aus StW 435625)
                        }
                    }
                }
            }
            else
            {   //canceling preset selection
                // Withdraws the preset request on any change whose GetBaseCode result is not 7.
                // The value 0 is not one of the preset numbers, so any later run of this rule with
                // 0 applies no block.
                dependencyFacade.SetValue(iBaseCode + 0x7, 0, 0);
            }
        }
    }
}
