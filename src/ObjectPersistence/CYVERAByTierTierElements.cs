/*
 * Eighteen empty classes, one per element name; with no fields or methods, each carries nothing
 * beyond its own type.
 */
namespace ObjectPersistence
{
    // Element classes of the xsd-generated CYVERAByTierTier; nothing reads their content.
    public class AGE { }
    public class CON { }
    public class POW { }
    public class VIS { }
    public class VEL { }
    public class CUR { }
    public class CTRL { }
    public class CAT { }
    public class THR { }
    public class JMP { }
    public class SPD { }
    public class STL { }
    public class SLD { }
    public class SIG { }
    public class RCV { }
    public class BLK { }
    public class ENERGY { }
    public class FORM { }
}
