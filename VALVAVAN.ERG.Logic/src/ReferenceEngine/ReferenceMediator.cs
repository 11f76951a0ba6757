/*
 * Reference topic categories, plus the callbacks that show a reference topic or a reference
 * document.
 */
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.ReferenceEngine
{
  public enum ReferenceTopicTypeTag
  {
    ERG,
    RAD,
    BIO,
    MAP
  }

  public interface ReferenceMediator
  {
    void ShowReferenceTopic(ReferenceTopic topic);
    void ShowReferenceDocument(ReferenceDocument document);
  }
}
