/*
 * Bundles the per-enterprise records built from the chain.domain types, with one slot per record
 * type, together with a list of attachments that carry their streams and check results. Every slot
 * starts null and is filled only through its own setter. No member reads another, so a half-filled
 * instance is legal and each consumer must null-check what it reads. Getters hand back the stored
 * reference, so changes made through it show up in this object.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class EnterpriseList
    {
        /// <summary>
        /// Eleven record slots whose names differ from their types in places: evaluation holds a
        /// ChainCreditEvaluation, disclosure a ChainInfoDisclosure and zizhi a ChainZiZhiInfo.
        /// Accessors follow the field names, not the type names.
        /// </summary>
        private ChainLeaglPersonBase leaglPersonBase;
        private ChainZiZhiInfo zizhi;
        private ChainQualiPersonBase qualiPerson;
        private ChainEnterpriseFinance enterpriseFinance;
        private ChainInfoDisclosure disclosure;
        private ChainCreditEvaluation evaluation;
        private ChainPunishinfoPerson punishInfoPerson;
        private ChainCertInfo certInfo;
        private ChainBlackList blacklist;
        private ChainAwardInfo awardInfo;
        private ChainUnitAchievements unitAchievement;

        /// <summary>
        /// Three separately typed slots. Nothing links them to leaglPersonBase or to each other, so
        /// setting one never fills the others.
        /// </summary>
        private ChainLeaglPersonBaseE11 leaglPersonBaseE11;
        private ChainLeaglPersonBaseE13 leaglPersonBaseE13;
        private ChainLeaglPersonBaseE18 leaglPersonBaseE18;
    
        /// <summary>
        /// Null until setAttachListObjects runs. The list is kept as given, so adding to it
        /// afterwards changes this object's attachments.
        /// </summary>
        private List<AttachListObject> attachListObjects;

        public ChainLeaglPersonBase getLeaglPersonBase()
        {
            return leaglPersonBase;
        }

        public void setLeaglPersonBase(ChainLeaglPersonBase leaglPersonBase)
        {
            this.leaglPersonBase = leaglPersonBase;
        }

        public ChainZiZhiInfo getZizhi()
        {
            return zizhi;
        }

        public void setZizhi(ChainZiZhiInfo zizhi)
        {
            this.zizhi = zizhi;
        }

        /// <summary>
        /// Each E-suffixed slot has its own get/set pair, and one must be called for each slot that
        /// is needed.
        /// </summary>
        public ChainLeaglPersonBaseE11 getLeaglPersonBaseE11()
        {
            return leaglPersonBaseE11;
        }

        public void setLeaglPersonBaseE11(ChainLeaglPersonBaseE11 leaglPersonBaseE11)
        {
            this.leaglPersonBaseE11 = leaglPersonBaseE11;
        }

        public ChainLeaglPersonBaseE13 getLeaglPersonBaseE13()
        {
            return leaglPersonBaseE13;
        }

        public void setLeaglPersonBaseE13(ChainLeaglPersonBaseE13 leaglPersonBaseE13)
        {
            this.leaglPersonBaseE13 = leaglPersonBaseE13;
        }

        public ChainLeaglPersonBaseE18 getLeaglPersonBaseE18()
        {
            return leaglPersonBaseE18;
        }

        public void setLeaglPersonBaseE18(ChainLeaglPersonBaseE18 leaglPersonBaseE18)
        {
            this.leaglPersonBaseE18 = leaglPersonBaseE18;
        }

        public ChainAwardInfo getAwardInfo()
        {
            return awardInfo;
        }

        public void setAwardInfo(ChainAwardInfo awardInfo)
        {
            this.awardInfo = awardInfo;
        }

        public ChainBlackList getBlacklist()
        {
            return blacklist;
        }

        public void setBlacklist(ChainBlackList blacklist)
        {
            this.blacklist = blacklist;
        }

        public ChainInfoDisclosure getDisclosure()
        {
            return disclosure;
        }

        public void setDisclosure(ChainInfoDisclosure disclosure)
        {
            this.disclosure = disclosure;
        }

        /// <summary>
        /// The type name is plural, but the slot holds one ChainUnitAchievements object, not a
        /// list.
        /// </summary>
        public ChainUnitAchievements getUnitAchievement()
        {
            return unitAchievement;
        }

        public void setUnitAchievement(ChainUnitAchievements unitAchievement)
        {
            this.unitAchievement = unitAchievement;
        }

        public ChainEnterpriseFinance getEnterpriseFinance()
        {
            return enterpriseFinance;
        }

        public void setEnterpriseFinance(ChainEnterpriseFinance enterpriseFinance)
        {
            this.enterpriseFinance = enterpriseFinance;
        }

        public ChainCertInfo getCertInfo()
        {
            return certInfo;
        }

        public void setCertInfo(ChainCertInfo certInfo)
        {
            this.certInfo = certInfo;
        }

        /// <summary>
        /// The type is spelled ChainPunishinfoPerson with a lower-case i, while the accessors use
        /// PunishInfoPerson.
        /// </summary>
        public ChainPunishinfoPerson getPunishInfoPerson()
        {
            return punishInfoPerson;
        }

        public void setPunishInfoPerson(ChainPunishinfoPerson punishInfoPerson)
        {
            this.punishInfoPerson = punishInfoPerson;
        }

        public ChainCreditEvaluation getEvaluation()
        {
            return evaluation;
        }

        public void setEvaluation(ChainCreditEvaluation evaluation)
        {
            this.evaluation = evaluation;
        }

        public ChainQualiPersonBase getQualiPerson()
        {
            return qualiPerson;
        }

        public void setQualiPerson(ChainQualiPersonBase qualiPerson)
        {
            this.qualiPerson = qualiPerson;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, and returns null if it was never set.
        /// </summary>
        public List<AttachListObject> getAttachListObjects()
        {
            return attachListObjects;
        }

        public void setAttachListObjects(List<AttachListObject> attachListObjects)
        {
            this.attachListObjects = attachListObjects;
        }
    }
}
