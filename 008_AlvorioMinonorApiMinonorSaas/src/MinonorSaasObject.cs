/*
 * Gathers into one object the many result parts a response can carry: a header, a base object, and
 * dozens of typed results or lists of them, each with its own get and set pair. Every accessor
 * only reads or writes its backing field, with no checks, copying or conversion, so the object
 * holds exactly what callers put in. A field that was never set stays null, so callers must test
 * each one before use. No call order is required, but a getter called before its setter returns
 * null.
 */
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas;
using Newtonsoft.Json.Linq;

namespace Alvorio.Minonor.Api.MinonorSaas
{
    /// <summary>
    /// Accessor names mostly follow the field names with a get or set prefix, but the capitals
    /// often differ, and some names drop part of the type name. When tracing a value, search for
    /// the field rather than guessing the method name.
    /// </summary>
    public class MinonorSaaSObject
    {
        /// <summary>
        /// This class declares no constructor, so this field and every field below it start as null
        /// and change only through their setters.
        /// </summary>
        private MinonorSaaSHeader header;
        private BaseObject baseObject;
        /// <summary>
        /// The list fields keep whatever List reference the caller passes. Adding to that list
        /// after calling the setter therefore also changes what the getter returns. A null list
        /// stays null rather than becoming empty.
        /// </summary>
        private List<SensitiveObject> sensitivelst;
        private List<NegativeInfoObject> negativeInfolst;
        private List<NegativeObject> negativelst;
        private List<NegativeYSHJObject> negativeYSHJlst;
        private List<ModelTempObject> modeltemplst;
        private OcrCheckObject ocrCheckObject;
        private PDFCheckObject pdfCheckObject;
        private ClusterObject clusterObject;
        private SimilarityObject similarityObject;
        private List<DanWeiBasicObject> danweibasiclst;
        private List<JSGCDanWeiZhongBiaoObject> jsgcdwzblst;
        private List<ZFCGDanWeiZhongBiaoObject> zfcgdwzblst;
        private List<JSGCContractObject> jsgccontractlst;
        /// <summary>
        /// This field has the same name as its type. Inside the class, the plain name PBBFXmlObject
        /// resolves to the field, so the getter and setter use it without this.
        /// </summary>
        private PBBFXmlObject PBBFXmlObject;
        /// <summary>
        /// Two accessor pairs reach this one field: getPBBFChildXmlObject with
        /// setPBBFChildXmlObject, and getpBBFChildXmlObject with setpBBFChildXmlObject. A value
        /// written through either pair is read back by both.
        /// </summary>
        private PBBFChildXmlObject pBBFChildXmlObject;
        private ImageCutObject imagecutobject;
        private ImageTypeObject imagetypeobject;
        private List<TracingSourceObject> tracingSourcelst;
        private EnterpriseObject enterpriseObject;
        private List<WorkingdayObject> workingdayInfos;
        private List<ExchangeRateObject> exchangeRateInfos;
        private AverageJiaoyiObject averageJiaoyiObject;
        private ChainAnnObject chainAnnObject;
        private ChainAnnDetailObject chainAnnDetailObject;
        private List<IndexObject> indexInfos;
        /// <summary>
        /// Entries here are raw Newtonsoft JObject values, not a typed class. Reading a score means
        /// looking up keys by name and converting the result, and a missing key gives null at the
        /// lookup rather than failing earlier.
        /// </summary>
        private List<JObject> scorelist;
        private SealObject sealObject;
        private ConversionPDFOrWordObject conversionPDFOrWordObject;
        /// <summary>
        /// This single apply-info object and the list of the same type on the next line are
        /// separate fields. Setting one leaves the other untouched, so code must choose which one
        /// it fills and which one it reads.
        /// </summary>
        private TBFileCheckApplyInfoObject tbFileCheckApplyInfoObject;
        private List<TBFileCheckApplyInfoObject> tbFileCheckApplyInfoObjects;
        private TBFileCheckPointListObject tbFileCheckPointListObject;
        private TBFileCheckResultListObject tbFileCheckResultListObject;
        private IDPPhoneAreaObject idpphoneAreaObject;
        private IDPBidinfoAwardinfoObject bidinfoAwardinfoObject;
        private IDPStatisticsObject iDPStatisticsObject;
        private IDPQxbBasicinfoObject idpQxbBasicinfoObject;
        private IDPIPAddressResultObject idpIPAddressResultObject;
        private CompareFaceObject compareFaceObject;
        private TPAssistBidPFDObject tpassistBidPFDObject;
        private TPAssistBidCalObject tpassistBidCalObject;
        private List<GarbledObject> garbledlst;
        private BZExcelObject bzExcelObject;
    
        public BaseObject getBaseObject()
        {
            return baseObject;
        }

        /// <summary>
        /// Replaces the stored reference outright; passing null clears it.
        /// </summary>
        public void setBaseObject(BaseObject baseObject)
        {
            this.baseObject = baseObject;
        }

        /// <summary>
        /// The exchange-rate entries are the caller's own list, so their order and any duplicates
        /// stay exactly as the caller built them.
        /// </summary>
        public List<ExchangeRateObject> getExchangeRateInfos()
        {
            return exchangeRateInfos;
        }

        public void setExchangeRateInfos(List<ExchangeRateObject> exchangeRateInfos)
        {
            this.exchangeRateInfos = exchangeRateInfos;
        }

        public MinonorSaaSHeader getHeader()
        {
            return header;
        }

        public void setHeader(MinonorSaaSHeader header)
        {
            this.header = header;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so a caller that changes it changes this
        /// object's contents.
        /// </summary>
        public List<SensitiveObject> getSensitivelst()
        {
            return sensitivelst;
        }

        public void setSensitivelst(List<SensitiveObject> sensitivelst)
        {
            this.sensitivelst = sensitivelst;
        }

        public List<NegativeInfoObject> getNegativeInfolst()
        {
            return negativeInfolst;
        }

        public void setNegativeInfolst(List<NegativeInfoObject> negativeInfolst)
        {
            this.negativeInfolst = negativeInfolst;
        }

        public List<NegativeObject> getNegativelst()
        {
            return negativelst;
        }

        public void setNegativelst(List<NegativeObject> negativelst)
        {
            this.negativelst = negativelst;
        }

        public List<NegativeYSHJObject> getNegativeYSHJlst()
        {
            return negativeYSHJlst;
        }

        public void setNegativeYSHJlst(List<NegativeYSHJObject> negativeYSHJlst)
        {
            this.negativeYSHJlst = negativeYSHJlst;
        }

        public List<ModelTempObject> getModeltemplst()
        {
            return modeltemplst;
        }

        public void setModeltemplst(List<ModelTempObject> modeltemplst)
        {
            this.modeltemplst = modeltemplst;
        }

        public OcrCheckObject getOcrCheckObject()
        {
            return ocrCheckObject;
        }

        public void setOcrCheckObject(OcrCheckObject ocrCheckObject)
        {
            this.ocrCheckObject = ocrCheckObject;
        }

        public PDFCheckObject getPdfCheckObject()
        {
            return pdfCheckObject;
        }

        public void setPdfCheckObject(PDFCheckObject pdfCheckObject)
        {
            this.pdfCheckObject = pdfCheckObject;
        }

        public ClusterObject getClusterObject()
        {
            return clusterObject;
        }

        public void setClusterObject(ClusterObject clusterObject)
        {
            this.clusterObject = clusterObject;
        }

        public SimilarityObject getSimilarityObject()
        {
            return similarityObject;
        }

        public void setSimilarityObject(SimilarityObject similarityObject)
        {
            this.similarityObject = similarityObject;
        }

        public List<DanWeiBasicObject> getDanweibasiclst()
        {
            return danweibasiclst;
        }

        public void setDanweibasiclst(List<DanWeiBasicObject> danweibasiclst)
        {
            this.danweibasiclst = danweibasiclst;
        }

        public List<JSGCDanWeiZhongBiaoObject> getJsgcdwzblst()
        {
            return jsgcdwzblst;
        }

        public void setJsgcdwzblst(List<JSGCDanWeiZhongBiaoObject> jsgcdwzblst)
        {
            this.jsgcdwzblst = jsgcdwzblst;
        }

        public List<ZFCGDanWeiZhongBiaoObject> getZfcgdwzblst()
        {
            return zfcgdwzblst;
        }

        public void setZfcgdwzblst(List<ZFCGDanWeiZhongBiaoObject> zfcgdwzblst)
        {
            this.zfcgdwzblst = zfcgdwzblst;
        }

        public List<JSGCContractObject> getJsgccontractlst()
        {
            return jsgccontractlst;
        }

        public void setJsgccontractlst(List<JSGCContractObject> jsgccontractlst)
        {
            this.jsgccontractlst = jsgccontractlst;
        }

        public PBBFXmlObject getPBBFXmlObject()
        {
            return PBBFXmlObject;
        }

        /// <summary>
        /// This setter and setpBBFChildXmlObject write the same field, so whichever runs last
        /// decides the stored child object.
        /// </summary>
        public void setPBBFChildXmlObject(PBBFChildXmlObject pBBFChildXmlObject)
        {
            this.pBBFChildXmlObject = pBBFChildXmlObject;
        }

        public PBBFChildXmlObject getPBBFChildXmlObject()
        {
            return pBBFChildXmlObject;
        }

        /// <summary>
        /// The parameter differs from the field only in the case of its first letter. The names do
        /// not clash, and this line has the same effect as this.PBBFXmlObject = pBBFXmlObject.
        /// </summary>
        public void setPBBFXmlObject(PBBFXmlObject pBBFXmlObject)
        {
            PBBFXmlObject = pBBFXmlObject;
        }
        public ImageCutObject getImagecutobject()
        {
            return imagecutobject;
        }

        public void setImagecutobject(ImageCutObject imagecutobject)
        {
            this.imagecutobject = imagecutobject;
        }

        public ImageTypeObject getImagetypeobject()
        {
            return imagetypeobject;
        }

        public void setImagetypeobject(ImageTypeObject imagetypeobject)
        {
            this.imagetypeobject = imagetypeobject;
        }

        public List<TracingSourceObject> getTracingSourcelst()
        {
            return tracingSourcelst;
        }

        public void setTracingSourcelst(List<TracingSourceObject> tracingSourcelst)
        {
            this.tracingSourcelst = tracingSourcelst;
        }

        public EnterpriseObject getEnterpriseObject()
        {
            return enterpriseObject;
        }

        public void setEnterpriseObject(EnterpriseObject enterpriseObject)
        {
            this.enterpriseObject = enterpriseObject;
        }

        public List<WorkingdayObject> getWorkingdayInfos()
        {
            return workingdayInfos;
        }

        public void setWorkingdayInfos(List<WorkingdayObject> workingdayInfos)
        {
            this.workingdayInfos = workingdayInfos;
        }

        public AverageJiaoyiObject getAverageJiaoyiObject()
        {
            return averageJiaoyiObject;
        }

        public void setAverageJiaoyiObject(AverageJiaoyiObject averageJiaoyiObject)
        {
            this.averageJiaoyiObject = averageJiaoyiObject;
        }

        public List<IndexObject> getIndexInfos()
        {
            return indexInfos;
        }

        public void setIndexInfos(List<IndexObject> indexInfos)
        {
            this.indexInfos = indexInfos;
        }

        public List<JObject> getScorelist()
        {
            return scorelist;
        }

        /// <summary>
        /// Accepts any list of JObject, including entries of different shapes or null entries;
        /// nothing here checks their keys.
        /// </summary>
        public void setScorelist(List<JObject> scorelist)
        {
            this.scorelist = scorelist;
        }

        /// <summary>
        /// Returns the same field as getPBBFChildXmlObject.
        /// </summary>
        public PBBFChildXmlObject getpBBFChildXmlObject()
        {
            return pBBFChildXmlObject;
        }

        public void setpBBFChildXmlObject(PBBFChildXmlObject pBBFChildXmlObject)
        {
            this.pBBFChildXmlObject = pBBFChildXmlObject;
        }

        public ChainAnnObject getChainAnnObject()
        {
            return chainAnnObject;
        }

        public void setChainAnnObject(ChainAnnObject chainAnnObject)
        {
            this.chainAnnObject = chainAnnObject;
        }

        public ChainAnnDetailObject getChainAnnDetailObject()
        {
            return chainAnnDetailObject;
        }

        public void setChainAnnDetailObject(ChainAnnDetailObject chainAnnDetailObject)
        {
            this.chainAnnDetailObject = chainAnnDetailObject;
        }
        public SealObject getSealObject()
        {
            return sealObject;
        }

        public void setSealObject(SealObject sealObject)
        {
            this.sealObject = sealObject;
        }

        public ConversionPDFOrWordObject getConversionPDFOrWordObject()
        {
            return conversionPDFOrWordObject;
        }

        public void setConversionPDFOrWordObject(ConversionPDFOrWordObject conversionPDFOrWordObject)
        {
            this.conversionPDFOrWordObject = conversionPDFOrWordObject;
        }

        public TBFileCheckApplyInfoObject getTbFileCheckApplyInfoObject()
        {
            return tbFileCheckApplyInfoObject;
        }

        public void setTbFileCheckApplyInfoObject(TBFileCheckApplyInfoObject tbFileCheckApplyInfoObject)
        {
            this.tbFileCheckApplyInfoObject = tbFileCheckApplyInfoObject;
        }

        public List<TBFileCheckApplyInfoObject> getTbFileCheckApplyInfoObjects()
        {
            return tbFileCheckApplyInfoObjects;
        }

        /// <summary>
        /// Replacing the list leaves tbFileCheckApplyInfoObject as it was; nothing copies an entry
        /// from one field to the other.
        /// </summary>
        public void setTbFileCheckApplyInfoObjects(List<TBFileCheckApplyInfoObject> tbFileCheckApplyInfoObjects)
        {
            this.tbFileCheckApplyInfoObjects = tbFileCheckApplyInfoObjects;
        }

        public TBFileCheckPointListObject getTbFileCheckPointListObject()
        {
            return tbFileCheckPointListObject;
        }

        public void setTbFileCheckPointListObject(TBFileCheckPointListObject tbFileCheckPointListObject)
        {
            this.tbFileCheckPointListObject = tbFileCheckPointListObject;
        }

        public TBFileCheckResultListObject getTbFileCheckResultListObject()
        {
            return tbFileCheckResultListObject;
        }

        public void setTbFileCheckResultListObject(TBFileCheckResultListObject tbFileCheckResultListObject)
        {
            this.tbFileCheckResultListObject = tbFileCheckResultListObject;
        }

        public IDPPhoneAreaObject getIdpphoneAreaObject()
        {
            return idpphoneAreaObject;
        }

        public void setIdpphoneAreaObject(IDPPhoneAreaObject idpphoneAreaObject)
        {
            this.idpphoneAreaObject = idpphoneAreaObject;
        }

        /// <summary>
        /// The accessor name drops the IDP prefix of the type but still reads and writes
        /// bidinfoAwardinfoObject.
        /// </summary>
        public IDPBidinfoAwardinfoObject getBidinfoAwardinfoObject()
        {
            return bidinfoAwardinfoObject;
        }

        public void setBidinfoAwardinfoObject(IDPBidinfoAwardinfoObject bidinfoAwardinfoObject)
        {
            this.bidinfoAwardinfoObject = bidinfoAwardinfoObject;
        }

        /// <summary>
        /// The lower-case i in getiDPStatisticsObject and setiDPStatisticsObject follows the field
        /// name, not the capital-letter pattern of most other accessors.
        /// </summary>
        public IDPStatisticsObject getiDPStatisticsObject()
        {
            return iDPStatisticsObject;
        }

        public void setiDPStatisticsObject(IDPStatisticsObject iDPStatisticsObject)
        {
            this.iDPStatisticsObject = iDPStatisticsObject;
        }

        public IDPQxbBasicinfoObject getIdpQxbBasicinfoObject()
        {
            return idpQxbBasicinfoObject;
        }

        public void setIdpQxbBasicinfoObject(IDPQxbBasicinfoObject idpQxbBasicinfoObject)
        {
            this.idpQxbBasicinfoObject = idpQxbBasicinfoObject;
        }

        /// <summary>
        /// These accessor names use the type's capitals, while the field they reach starts with
        /// lower-case idp.
        /// </summary>
        public IDPIPAddressResultObject getIDPIPAddressResultObject()
        {
            return idpIPAddressResultObject;
        }

        public void setIDPIPAddressResultObject(IDPIPAddressResultObject idpIPAddressResultObject)
        {
            this.idpIPAddressResultObject = idpIPAddressResultObject;
        }

        public CompareFaceObject getCompareFaceObject()
        {
            return compareFaceObject;
        }

        public void setCompareFaceObject(CompareFaceObject compareFaceObject)
        {
            this.compareFaceObject = compareFaceObject;
        }

        public TPAssistBidPFDObject getTpassistBidPFDObject()
        {
            return tpassistBidPFDObject;
        }

        public void setTpassistBidPFDObject(TPAssistBidPFDObject tpassistBidPFDObject)
        {
            this.tpassistBidPFDObject = tpassistBidPFDObject;
        }

        public TPAssistBidCalObject getTpassistBidCalObject()
        {
            return tpassistBidCalObject;
        }

        public void setTpassistBidCalObject(TPAssistBidCalObject tpassistBidCalObject)
        {
            this.tpassistBidCalObject = tpassistBidCalObject;
        }

		public List<GarbledObject> getGarbledlst()
        {
            return garbledlst;
        }

        public void setGarbledlst(List<GarbledObject> garbledlst)
        {
            this.garbledlst = garbledlst;
        }

        public BZExcelObject getBZExcelObject()
        {
            return bzExcelObject;
        }

        /// <summary>
        /// Stores the reference as given, so passing null makes getBZExcelObject return null again.
        /// </summary>
        public void setBZExcelObject(BZExcelObject bzExcelObject)
        {
            this.bzExcelObject = bzExcelObject;
        }
    }
}
