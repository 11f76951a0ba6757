/*
 * Tests the reference engine's topic types, topics and documents, reached through
 * ReferenceFactory.Instance and the DAO classes. Topic tests cover the tree of root topics and
 * children, the two orders of root topics, lookup by oid, id and title, and a round trip through
 * DataContractSerializer. Locale tests check that French lookups return French text where it
 * exists and English entries where it does not, and that unknown ids or oids give null.
 */
using System;
using System.Linq;
using VALVAVAN.ERG.Logic.ReferenceEngine;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class ReferenceTests
    {
        /// <summary>
        /// Each read creates a new topic type through the factory.
        /// </summary>
        private static ReferenceTopicType Erg => ReferenceFactory.Instance.CreateTopicType(ReferenceTopicTypeTag.ERG);

        [Fact]
        public void TopicsOfTheErgTopicType()
        {
            var erg = Erg;
            Assert.Equal("Emergency Response Guidebook", erg.Title);
            // A tag with no topic type gives null.
            Assert.Null(ReferenceFactory.Instance.CreateTopicType(ReferenceTopicTypeTag.RAD));

            Assert.Equal(new[] { "Introduction", "Glossary" }, erg.RootTopics.Select(t => t.Title));
            // The date order of root topics is the reverse of their order on the type.
            Assert.Equal(new[] { "Glossary", "Introduction" }, ReferenceTopicDAO.findRootTopicsOrderByDate(erg).Select(t => t.Title));

            var introduction = ReferenceFactory.Instance.CreateTopic(erg, "Introduction");
            Assert.False(introduction.IsLeaf);
            // A topic with children has no document id.
            Assert.Null(introduction.IdentifyingInfo.DocId);
            var child = Assert.Single(introduction.Children);
            Assert.Equal("How to use this guidebook", child.Title);
            Assert.Equal("how_to_use.html", child.FileName);
            Assert.Equal(introduction, child.Parent);
            Assert.Equal(new DateTime(2024, 2, 1), child.Date);
            Assert.True(ReferenceTopicDAO.RetrieveByOid("topic-glossary").IsLeaf);
            Assert.Equal(3, ReferenceTopicDAO.Retrieve(erg.Id, "Glossary").Id);

            // The type survives a round trip through DataContractSerializer with its root topics
            // still in order.
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(ReferenceTopicType));
            var stream = new System.IO.MemoryStream();
            serializer.WriteObject(stream, erg);
            stream.Position = 0;
            Assert.Equal(new[] { "Introduction", "Glossary" }, ((ReferenceTopicType)serializer.ReadObject(stream)).RootTopics.Select(t => t.Title));
        }

        [Fact]
        public void TopicsInFrenchFallBackToEnglish()
        {
            var erg = ReferenceTopicTypeDAO.Retrieve("ERG", UFLocale.Locale.fr);
            Assert.Equal("Guide des mesures d'urgence", erg.Title);
            Assert.Equal("Comment utiliser ce guide", ReferenceTopicDAO.Retrieve(2, UFLocale.Locale.fr).Title);
            // Topic 3 comes back as the English topic, with its locale set to English.
            Assert.Equal(UFLocale.Locale.en, ReferenceTopicDAO.Retrieve(3, UFLocale.Locale.fr).Locale);
            Assert.Null(ReferenceTopicDAO.Retrieve(99, UFLocale.Locale.fr));
        }

        [Fact]
        public void DocumentsByFileNameAndOidWithContentAndImages()
        {
            var document = ReferenceFactory.Instance.CreateDocument("how_to_use.html", Erg);
            Assert.Equal("How to use this guidebook", document.Title);
            // A document found by file name comes with its HTML content and the images it uses.
            Assert.Equal("<h1>How to use this guidebook</h1><p>Identify the material by its ID number or name.</p><img src=\"flowchart.png\"/>", document.Content);
            var image = Assert.Single(document.Images);
            Assert.Equal("flowchart.png", image.ImageFileName);
            // The first byte of the image data is checked, showing that the bytes are loaded and
            // not only the file name.
            Assert.Equal(0x89, image.Image[0]);
            // Looking the document up by oid gives an equal document.
            Assert.Equal(document, ReferenceFactory.Instance.findDocument("doc-how-to-use"));

            var french = ReferenceDocumentDAO.RetrieveByOid("doc-how-to-use", UFLocale.Locale.fr);
            Assert.StartsWith("<h1>Comment utiliser ce guide</h1>", french.Content);
            // The French document has no image of its own and shows the English one.
            Assert.Equal("flowchart.png", Assert.Single(french.Images).ImageFileName);

            var glossary = ReferenceDocumentDAO.Retrieve("glossary.html", Erg, UFLocale.Locale.fr);
            // The glossary lookup in French returns the English document.
            Assert.Equal(UFLocale.Locale.en, glossary.Locale);
            // CreateDocument also accepts the topic type as its tag string.
            Assert.Equal("Glossary", ReferenceFactory.Instance.CreateDocument("glossary.html", "ERG").Title);
            // An unknown oid, and document id 2 in French, both give null.
            Assert.Null(ReferenceDocumentDAO.RetrieveByOid("doc-none", UFLocale.Locale.fr));
            Assert.Null(ReferenceDocumentDAO.Retrieve(2, UFLocale.Locale.fr));
            Assert.Equal(1, ReferenceDocumentImage.findByFilename("flowchart.png").Id);
        }
    }
}
