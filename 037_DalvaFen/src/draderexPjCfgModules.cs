/*
 * Module bits, each a distinct power of two from 0x01 to 0x100000, so several modules combine into
 * one value with bitwise OR even without a Flags attribute. No member uses 0x2000.
 */
namespace DalvaFen
{
    public enum draderexPjCfgModules
    {
        Standard = 0x01,
        Stahlbau = 0x02,
        Personalzeiterfassung = 0x04,
        Arbeitszeiterfassung = 0x08,
        Zutrittskontrolle = 0x10,
        VarGen = 0x20,
        ZeiterfassungPC = 0x40,
        Collierung = 0x80,
        Workflow = 0x100,
        Logistics = 0x200,
        SupportManagement = 0x400,
        Innenausbau = 0x800,
        RichText = 0x1000,
        Finance = 0x4000,
        ProduktdatenManagement = 0x8000,
        Restmengenverwaltung = 0x10000,
        Finanzplanung = 0x20000,
        TechnischeAuftragsdoku = 0x40000,
        PDFCompendium = 0x80000,
        draderexConnect = 0x100000,
    }
}
