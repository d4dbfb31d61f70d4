// Stand-in for the symbology settings of the Cortex decoder plugin (Plugin.CortexDecoderUnifiedXF,
// vendor package not available here): one settings class per symbology the app switches, each
// with the public fields the app sets.
namespace Plugin.CortexDecoderUnifiedXF.Abstractions
{
    /// <summary>Common part of every symbology's settings: whether the decoder reads it.</summary>
    public abstract class SymbologyProperties
    {
        public bool enabled;
    }

    public enum DataMatrixPolarityEnum
    {
        BOTH
    }

    public enum Interleaved2of5ChecksumEnum
    {
        NONE
    }

    public class DataMatrixProperties : SymbologyProperties
    {
        public DataMatrixPolarityEnum polarity;
    }

    public class Interleaved2of5Properties : SymbologyProperties
    {
        public Interleaved2of5ChecksumEnum checksum;
    }

    public class UPCAProperties : SymbologyProperties
    {
        public bool convertToEAN13Enabled;
    }

    public class AustraliaPostProperties : SymbologyProperties
    {
    }

    public class AztecProperties : SymbologyProperties
    {
    }

    public class CanadaPostProperties : SymbologyProperties
    {
    }

    public class CodabarProperties : SymbologyProperties
    {
    }

    public class CodablockFProperties : SymbologyProperties
    {
    }

    public class Code11Properties : SymbologyProperties
    {
    }

    public class Code128Properties : SymbologyProperties
    {
    }

    public class Code32Properties : SymbologyProperties
    {
    }

    public class Code39Properties : SymbologyProperties
    {
    }

    public class Code49Properties : SymbologyProperties
    {
    }

    public class Code93Properties : SymbologyProperties
    {
    }

    public class DutchPostProperties : SymbologyProperties
    {
    }

    public class EAN13Properties : SymbologyProperties
    {
    }

    public class EAN8Properties : SymbologyProperties
    {
    }

    public class GS1DatabarProperties : SymbologyProperties
    {
    }

    public class GridMatrixProperties : SymbologyProperties
    {
    }

    public class HanXinProperties : SymbologyProperties
    {
    }

    public class HongKong2of5Properties : SymbologyProperties
    {
    }

    public class IATA2of5Properties : SymbologyProperties
    {
    }

    public class JapanPostProperties : SymbologyProperties
    {
    }

    public class KoreaPostProperties : SymbologyProperties
    {
    }

    public class MSIPlesseyProperties : SymbologyProperties
    {
    }

    public class Matrix2of5Properties : SymbologyProperties
    {
    }

    public class MaxiCodeProperties : SymbologyProperties
    {
    }

    public class MicroPDF417Properties : SymbologyProperties
    {
    }

    public class MicroQRProperties : SymbologyProperties
    {
    }

    public class NEC2of5Properties : SymbologyProperties
    {
    }

    public class PDF417Properties : SymbologyProperties
    {
    }

    public class PlesseyProperties : SymbologyProperties
    {
    }

    public class QRProperties : SymbologyProperties
    {
    }

    public class RoyalMailProperties : SymbologyProperties
    {
    }

    public class Straight2of5Properties : SymbologyProperties
    {
    }

    public class TelepenProperties : SymbologyProperties
    {
    }

    public class TriopticProperties : SymbologyProperties
    {
    }

    public class UPCEProperties : SymbologyProperties
    {
    }

    public class UPUProperties : SymbologyProperties
    {
    }

    public class USPSIntelligentMailProperties : SymbologyProperties
    {
    }

    public class USPSPlanetProperties : SymbologyProperties
    {
    }

    public class USPSPostnetProperties : SymbologyProperties
    {
    }
}
