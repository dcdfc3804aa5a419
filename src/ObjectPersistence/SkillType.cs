/*
 * Skill codes from ENERGY at 0 to OVR at 17, which Metric entry names reuse.
 */
namespace ObjectPersistence
{

public enum SkillType
{
	ENERGY,
	FORM,
	CON,
	POW,
	VIS,
	VEL,
	CUR,
	CTL,
	CAT,
	THR,
	JMP,
	SPD,
	STL,
	SLD,
	SIG,
    RCV,
	BLK,
	OVR
}

}
