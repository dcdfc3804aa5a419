namespace ObjectPersistence {
  [System.Serializable]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "0.0.0.0")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Diagnostics.DebuggerStepThroughAttribute]
  public class CYVERAByTierTier {
    private AGE[] aGEField;
    private CON[] cONField;
    private POW[] pOWField;
    private VIS[] vISField;
    private VEL[] vELField;
    private CUR[] cURField;
    private CTRL[] cTRLField;
    private CAT[] cATField;
    private THR[] tHRField;
    private JMP[] jMPField;
    private SPD[] sPDField;
    private STL[] sTLField;
    private SLD[] sLDField;
    private SIG[] sIGField;
    private RCV[] rCVField;
    private BLK[] bLKField;
    private ENERGY[] eNERGYField;
    private FORM[] fORMField;
    private string idField;

    [System.Xml.Serialization.XmlElementAttribute("AGE")]
    public AGE[] AGE {
      get { return aGEField; }
      set { aGEField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("CON")]
    public CON[] CON {
      get { return cONField; }
      set { cONField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("POW")]
    public POW[] POW {
      get { return pOWField; }
      set { pOWField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("VIS")]
    public VIS[] VIS {
      get { return vISField; }
      set { vISField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("VEL")]
    public VEL[] VEL {
      get { return vELField; }
      set { vELField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("CUR")]
    public CUR[] CUR {
      get { return cURField; }
      set { cURField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("CTRL")]
    public CTRL[] CTRL {
      get { return cTRLField; }
      set { cTRLField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("CAT")]
    public CAT[] CAT {
      get { return cATField; }
      set { cATField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("THR")]
    public THR[] THR {
      get { return tHRField; }
      set { tHRField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("JMP")]
    public JMP[] JMP {
      get { return jMPField; }
      set { jMPField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("SPD")]
    public SPD[] SPD {
      get { return sPDField; }
      set { sPDField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("STL")]
    public STL[] STL {
      get { return sTLField; }
      set { sTLField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("SLD")]
    public SLD[] SLD {
      get { return sLDField; }
      set { sLDField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("SIG")]
    public SIG[] SIG {
      get { return sIGField; }
      set { sIGField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("RCV")]
    public RCV[] RCV {
      get { return rCVField; }
      set { rCVField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("BLK")]
    public BLK[] BLK {
      get { return bLKField; }
      set { bLKField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("ENERGY")]
    public ENERGY[] ENERGY {
      get { return eNERGYField; }
      set { eNERGYField = value; }
    }

    [System.Xml.Serialization.XmlElementAttribute("FORM")]
    public FORM[] FORM {
      get { return fORMField; }
      set { fORMField = value; }
    }

    [System.Xml.Serialization.XmlAttributeAttribute]
    public string id {
      get { return idField; }
      set { idField = value; }
    }
  }
}
