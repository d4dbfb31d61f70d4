/*
 * Converts between the program's BarcodeType values and the Cortex decoder plugin, in both
 * directions. ToBarcodeType turns the symbology the decoder reports for a read into a BarcodeType.
 * SetDecoderMode takes a BarcodeType bit set and configures a decoder so that only the matching
 * symbologies are on. It does this by first calling DisableAllSymbologies, which switches off
 * every symbology listed there, and then writing an enabled or disabled setting for each of the
 * nine symbologies this class knows. Both methods are static and keep no state; the decoder
 * instance passed in is the only thing they change.
 */
using PRILALIN.Mobile.Platform.Scanner.Common;

namespace PRILALIN.Mobile.Platform.Scanner.CortexDecoder
{
    /// <summary>
    /// Has no fields. The nine symbologies mapped in ToBarcodeType are the same nine that
    /// SetDecoderMode can turn on, so adding a symbology means changing both methods in step.
    /// </summary>
    class BarcodeConverter
    {
        /// <summary>
        /// Maps one decoder symbology to the matching BarcodeType through a switch on the plugin's
        /// enum. The result is a single BarcodeType value, never a combination of flags, even
        /// though SetDecoderMode treats BarcodeType as a bit set.
        /// </summary>
        public static BarcodeType ToBarcodeType(Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType symbology)
        {
            // There is one case per supported symbology. Each case returns at once, so nothing
            // falls through and the cases can be reordered freely.
            switch (symbology)
            {
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_EAN13:
                    {
                        return BarcodeType.EAN_13;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_Interleaved2of5:
                    {
                        return BarcodeType.INTERLEAVED_2_OF_5;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_EAN8:
                    {
                        return BarcodeType.EAN_8;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_Code128:
                    {
                        return BarcodeType.CODE_128;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_Code39:
                    {
                        return BarcodeType.CODE_39;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_QR:
                    {
                        return BarcodeType.QR_CODE;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_UPCA:
                    {
                        return BarcodeType.UPC_A;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_UPCE:
                    {
                        return BarcodeType.UPC_E;
                    }
                case Plugin.CortexDecoderUnifiedXF.Abstractions.CDUnified_SymbologyType.CD_DataMatrix:
                    {
                        return BarcodeType.DATA_MATRIX;
                    }
                // Any value outside the nine cases above is reported as QR_CODE. No exception is
                // thrown, and this mapping has no separate value for an unknown symbology.
                default:
                    {
                        return BarcodeType.QR_CODE;
                    }
            }
        }

        /// <summary>
        /// Configures the decoder so that the symbologies whose flags are set in types are enabled
        /// and every symbology named in DisableAllSymbologies is otherwise off. Each of the nine
        /// checks ANDs types with one BarcodeType flag and enables that symbology when the result
        /// is nonzero. For example, if types is QR_CODE combined with EAN_13, only the QR and
        /// EAN-13 tests pass: those two are enabled and the other seven are written as disabled. If
        /// types is zero, no test passes and the decoder ends with every listed symbology off.
        /// Flags in types that match none of the nine checks have no effect.
        /// </summary>
        public static void SetDecoderMode(BarcodeType types, Plugin.CortexDecoderUnifiedXF.Abstractions.ICortexDecoderUnifiedXF decoder)
        {
            // The reset must come first. It disables every symbology, including ones this method
            // never touches again, so the calls after it can only re-enable the requested ones.
            // Moving the reset after the checks would switch the requested symbologies back off.
            DisableAllSymbologies(decoder);

            // The test passes whenever the QR_CODE flag is present in types, whatever other flags
            // are set alongside it.
            if ((types & BarcodeType.QR_CODE) > 0)
            {
                // A new QRProperties with only enabled set is passed. Any other QR settings
                // therefore come from that new object's own initial values, not from whatever the
                // decoder held before.
                decoder.SetQRProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.QRProperties()
                {
                    enabled = true
                });
            }
            else
            {
                // Each else branch writes enabled = false again after the reset has already done
                // so. As a result, every supported symbology ends with a setting written by this
                // method itself.
                decoder.SetQRProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.QRProperties()
                {
                    enabled = false
                });
            }

            // EAN-13 is checked on its own flag, independently of UPC_A. Enabling UPC-A with its
            // EAN-13 conversion option does not set this flag.
            if ((types & BarcodeType.EAN_13) > 0)
            {
                decoder.SetEAN13Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.EAN13Properties()
                {
                    enabled = true
                });
            }
            else
            {
                decoder.SetEAN13Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.EAN13Properties()
                {
                    enabled = false
                });
            }

            if ((types & BarcodeType.EAN_8) > 0)
            {
                decoder.SetEAN8Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.EAN8Properties()
                {
                    enabled = true
                });
            }
            else
            {
                decoder.SetEAN8Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.EAN8Properties()
                {
                    enabled = false
                });
            }

            // Code 128, and Code 39 below it, use the same enable-or-disable pattern with no extra
            // options.
            if ((types & BarcodeType.CODE_128) > 0)
            {
                decoder.SetCode128Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.Code128Properties()
                {
                    enabled = true
                });
            }
            else
            {
                decoder.SetCode128Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.Code128Properties()
                {
                    enabled = false
                });
            }

            if ((types & BarcodeType.CODE_39) > 0)
            {
                decoder.SetCode39Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.Code39Properties()
                {
                    enabled = true
                });
            }
            else
            {
                decoder.SetCode39Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.Code39Properties()
                {
                    enabled = false
                });
            }

            // When Data Matrix is requested, polarity is set to BOTH from DataMatrixPolarityEnum.
            // The disable branch sets only enabled, so polarity there keeps the new object's
            // initial value.
            if ((types & BarcodeType.DATA_MATRIX) > 0)
            {
                decoder.SetDataMatrixProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.DataMatrixProperties()
                {
                    enabled = true,
                    polarity = Plugin.CortexDecoderUnifiedXF.Abstractions.DataMatrixPolarityEnum.BOTH
                });
            }
            else
            {
                decoder.SetDataMatrixProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.DataMatrixProperties()
                {
                    enabled = false
                });
            }

            // Interleaved 2 of 5 is enabled with checksum set to NONE from
            // Interleaved2of5ChecksumEnum. As with Data Matrix, the disable branch sets only
            // enabled.
            if ((types & BarcodeType.INTERLEAVED_2_OF_5) > 0)
            {
                decoder.SetInterleaved2of5Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.Interleaved2of5Properties()
                {
                    enabled = true,
                    checksum = Plugin.CortexDecoderUnifiedXF.Abstractions.Interleaved2of5ChecksumEnum.NONE
                });
            }
            else
            {
                decoder.SetInterleaved2of5Properties(new Plugin.CortexDecoderUnifiedXF.Abstractions.Interleaved2of5Properties()
                {
                    enabled = false
                });
            }

            // UPC-A is enabled together with convertToEAN13Enabled on the plugin's UPCAProperties.
            // The disable branch leaves that option at the new object's initial value.
            if ((types & BarcodeType.UPC_A) > 0)
            {
                decoder.SetUPCAProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.UPCAProperties()
                {
                    enabled = true,
                    convertToEAN13Enabled = true
                });
            }
            else
            {
                decoder.SetUPCAProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.UPCAProperties()
                {
                    enabled = false
                });
            }

            // UPC-E is the last of the nine checks, and nothing is configured after it. The
            // decoder keeps the resulting state until the next call to this method.
            if ((types & BarcodeType.UPC_E) > 0)
            {
                decoder.SetUPCEProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.UPCEProperties()
                {
                    enabled = true
                });
            }
            else
            {
                decoder.SetUPCEProperties(new Plugin.CortexDecoderUnifiedXF.Abstractions.UPCEProperties()
                {
                    enabled = false
                });
            }
        }

        /// <summary>
        /// Since we dont know the state of the decoder we must disable all symbologies before enabling the ones we need
        /// </summary>
        private static void DisableAllSymbologies(Plugin.CortexDecoderUnifiedXF.Abstractions.ICortexDecoderUnifiedXF decoder)
        {
            // Every block in this method follows the same pattern: build a new properties object,
            // set only enabled to false, and hand it to the matching setter. Switching these
            // symbologies off also matters for ToBarcodeType, because a symbology outside its nine
            // cases would be reported as QR_CODE if the decoder were left free to read it.
            Plugin.CortexDecoderUnifiedXF.Abstractions.AustraliaPostProperties australiaPostPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.AustraliaPostProperties();
            australiaPostPropertiesInst.enabled = false;
            decoder.SetAustraliaPostProperties(australiaPostPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.AztecProperties aztecPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.AztecProperties();
            aztecPropertiesInst.enabled = false;
            // Each setter call touches a different symbology, so the order of the blocks has no
            // effect on the result. New symbologies can be added anywhere in the list.
            decoder.SetAztecProperties(aztecPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.CanadaPostProperties canadaPostPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.CanadaPostProperties();
            canadaPostPropertiesInst.enabled = false;
            decoder.SetCanadaPostProperties(canadaPostPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.CodabarProperties codabarPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.CodabarProperties();
            codabarPropertiesInst.enabled = false;
            decoder.SetCodabarProperties(codabarPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.CodablockFProperties codablockFPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.CodablockFProperties();
            codablockFPropertiesInst.enabled = false;
            decoder.SetCodablockFProperties(codablockFPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Code11Properties code11PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Code11Properties();
            code11PropertiesInst.enabled = false;
            decoder.SetCode11Properties(code11PropertiesInst);

            // Code 128 is disabled here, and SetDecoderMode then writes its final setting right
            // after this method returns. The same holds for every one of the nine supported
            // symbologies in this list: Code 128, Code 39, Data Matrix, EAN-13, EAN-8, Interleaved
            // 2 of 5, QR, UPC-A and UPC-E.
            Plugin.CortexDecoderUnifiedXF.Abstractions.Code128Properties code128PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Code128Properties();
            code128PropertiesInst.enabled = false;
            decoder.SetCode128Properties(code128PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Code32Properties code32PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Code32Properties();
            code32PropertiesInst.enabled = false;
            decoder.SetCode32Properties(code32PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Code39Properties code39PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Code39Properties();
            code39PropertiesInst.enabled = false;
            decoder.SetCode39Properties(code39PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Code49Properties code49PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Code49Properties();
            code49PropertiesInst.enabled = false;
            decoder.SetCode49Properties(code49PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Code93Properties code93PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Code93Properties();
            code93PropertiesInst.enabled = false;
            decoder.SetCode93Properties(code93PropertiesInst);

            // Data Matrix is one of the nine. If it is requested, SetDecoderMode re-enables it
            // right after this reset with polarity BOTH.
            Plugin.CortexDecoderUnifiedXF.Abstractions.DataMatrixProperties dataMatrixPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.DataMatrixProperties();
            dataMatrixPropertiesInst.enabled = false;
            decoder.SetDataMatrixProperties(dataMatrixPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.DutchPostProperties dutchPostPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.DutchPostProperties();
            dutchPostPropertiesInst.enabled = false;
            decoder.SetDutchPostProperties(dutchPostPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.EAN13Properties eAN13PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.EAN13Properties();
            eAN13PropertiesInst.enabled = false;
            decoder.SetEAN13Properties(eAN13PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.EAN8Properties eAN8PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.EAN8Properties();
            eAN8PropertiesInst.enabled = false;
            decoder.SetEAN8Properties(eAN8PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.GridMatrixProperties gridMatrixPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.GridMatrixProperties();
            gridMatrixPropertiesInst.enabled = false;
            decoder.SetGridMatrixProperties(gridMatrixPropertiesInst);

            // The GS1 DataBar, Han Xin and 2 of 5 variants that follow have no case in
            // ToBarcodeType. This reset, and the fact that SetDecoderMode never enables them, is
            // what keeps them from being read.
            Plugin.CortexDecoderUnifiedXF.Abstractions.GS1DatabarProperties gS1DatabarPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.GS1DatabarProperties();
            gS1DatabarPropertiesInst.enabled = false;
            decoder.SetGS1DatabarProperties(gS1DatabarPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.HanXinProperties hanXinPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.HanXinProperties();
            hanXinPropertiesInst.enabled = false;
            decoder.SetHanXinProperties(hanXinPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.HongKong2of5Properties hongKong2of5PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.HongKong2of5Properties();
            hongKong2of5PropertiesInst.enabled = false;
            decoder.SetHongKong2of5Properties(hongKong2of5PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.IATA2of5Properties iATA2of5PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.IATA2of5Properties();
            iATA2of5PropertiesInst.enabled = false;
            decoder.SetIATA2of5Properties(iATA2of5PropertiesInst);

            // Interleaved 2 of 5 is reset here. If requested, SetDecoderMode then turns it back on
            // with checksum NONE.
            Plugin.CortexDecoderUnifiedXF.Abstractions.Interleaved2of5Properties interleaved2of5PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Interleaved2of5Properties();
            interleaved2of5PropertiesInst.enabled = false;
            decoder.SetInterleaved2of5Properties(interleaved2of5PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.JapanPostProperties japanPostPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.JapanPostProperties();
            japanPostPropertiesInst.enabled = false;
            decoder.SetJapanPostProperties(japanPostPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.KoreaPostProperties koreaPostPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.KoreaPostProperties();
            koreaPostPropertiesInst.enabled = false;
            decoder.SetKoreaPostProperties(koreaPostPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Matrix2of5Properties matrix2of5PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Matrix2of5Properties();
            matrix2of5PropertiesInst.enabled = false;
            decoder.SetMatrix2of5Properties(matrix2of5PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.MaxiCodeProperties maxiCodePropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.MaxiCodeProperties();
            maxiCodePropertiesInst.enabled = false;
            decoder.SetMaxiCodeProperties(maxiCodePropertiesInst);

            // MicroPDF417, MicroQR and PDF417 are turned off separately from QR. Enabling QR_CODE
            // in SetDecoderMode turns on only the QRProperties setting, not these related
            // symbologies.
            Plugin.CortexDecoderUnifiedXF.Abstractions.MicroPDF417Properties microPDF417PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.MicroPDF417Properties();
            microPDF417PropertiesInst.enabled = false;
            decoder.SetMicroPDF417Properties(microPDF417PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.MicroQRProperties microQRPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.MicroQRProperties();
            microQRPropertiesInst.enabled = false;
            decoder.SetMicroQRProperties(microQRPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.MSIPlesseyProperties mSIPlesseyPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.MSIPlesseyProperties();
            mSIPlesseyPropertiesInst.enabled = false;
            decoder.SetMSIPlesseyProperties(mSIPlesseyPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.NEC2of5Properties nEC2of5PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.NEC2of5Properties();
            nEC2of5PropertiesInst.enabled = false;
            decoder.SetNEC2of5Properties(nEC2of5PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.PDF417Properties pDF417PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.PDF417Properties();
            pDF417PropertiesInst.enabled = false;
            decoder.SetPDF417Properties(pDF417PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.PlesseyProperties plesseyPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.PlesseyProperties();
            plesseyPropertiesInst.enabled = false;
            decoder.SetPlesseyProperties(plesseyPropertiesInst);

            // QR is switched off here like the rest. When types carries no QR_CODE flag, nothing
            // re-enables it.
            Plugin.CortexDecoderUnifiedXF.Abstractions.QRProperties qRPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.QRProperties();
            qRPropertiesInst.enabled = false;
            decoder.SetQRProperties(qRPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.RoyalMailProperties royalMailPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.RoyalMailProperties();
            royalMailPropertiesInst.enabled = false;
            decoder.SetRoyalMailProperties(royalMailPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.Straight2of5Properties straight2of5PropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.Straight2of5Properties();
            straight2of5PropertiesInst.enabled = false;
            decoder.SetStraight2of5Properties(straight2of5PropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.TelepenProperties telepenPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.TelepenProperties();
            telepenPropertiesInst.enabled = false;
            decoder.SetTelepenProperties(telepenPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.TriopticProperties triopticPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.TriopticProperties();
            triopticPropertiesInst.enabled = false;
            decoder.SetTriopticProperties(triopticPropertiesInst);

            // UPC-A and UPC-E are reset last among the nine supported symbologies. SetDecoderMode
            // configures both of them again straight after this method returns.
            Plugin.CortexDecoderUnifiedXF.Abstractions.UPCAProperties uPCAPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.UPCAProperties();
            uPCAPropertiesInst.enabled = false;
            decoder.SetUPCAProperties(uPCAPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.UPCEProperties uPCEPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.UPCEProperties();
            uPCEPropertiesInst.enabled = false;
            decoder.SetUPCEProperties(uPCEPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.UPUProperties uPUPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.UPUProperties();
            uPUPropertiesInst.enabled = false;
            decoder.SetUPUProperties(uPUPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.USPSIntelligentMailProperties uSPSIntelligentMailPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.USPSIntelligentMailProperties();
            uSPSIntelligentMailPropertiesInst.enabled = false;
            decoder.SetUSPSIntelligentMailProperties(uSPSIntelligentMailPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.USPSPlanetProperties uSPSPlanetPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.USPSPlanetProperties();
            uSPSPlanetPropertiesInst.enabled = false;
            decoder.SetUSPSPlanetProperties(uSPSPlanetPropertiesInst);

            Plugin.CortexDecoderUnifiedXF.Abstractions.USPSPostnetProperties uSPSPostnetPropertiesInst = new Plugin.CortexDecoderUnifiedXF.Abstractions.USPSPostnetProperties();
            uSPSPostnetPropertiesInst.enabled = false;
            // The USPS postal symbologies close the list. After this last call, no symbology named
            // in this method is enabled, and that is the state SetDecoderMode builds on.
            decoder.SetUSPSPostnetProperties(uSPSPostnetPropertiesInst);
        }
    }
}
