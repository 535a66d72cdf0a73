/*
 * Initialises the CA component, taking its type from the basic settings, or from recognition info
 * and EBUS_CAType when IsEBUSCA is set. EMP-type CAs are started through a TB-file request built
 * from a parameter dictionary plus the app name and URL. Other types are started through CAInit.
 * Either way IsCAInit ends as 1 on success. context.IsScanCode becomes true on success and goes
 * back to its value on entry otherwise.
 */
using System;
using System.Collections.Generic;
using AlvorioWinLib.Common;
using AlvorioCaDotNet;

namespace TorveRex.Bizlogic.新疆
{
    public class TBCABase: TorveRex.Bizlogic.@global.TBCABase
    {
        public override void EMPCAInit()
        {
            // Kept so that both failure branches can put IsScanCode back as it was on entry.
            bool bScanCode = context.IsScanCode;
            int nCAType = context.BasicDB.BZT_CAType;
            if (IsEBUSCA)
            {
                ResetTypeByRecognitionInfo ();
                nCAType = context.BasicDB.EBUS_CAType;
            }
            this.cbase = AlvoRioCA.GetCAInstance(nCAType);
            if (context.IsEMPCAType(nCAType.ToString()))
            {
                Dictionary<string, string> dic = this.CAParamInstance();

                // QrCodeType is 9 for the QG CA type and 8 for every other EMP type; the same QG
                // test below also adds one SignBean to the request.
                if(context.QGCAType.Equals (nCAType.ToString ()))
                {
                    dic["QrCodeType"] = "9";
                }
                else
                {
                    dic["QrCodeType"] = "8";
                }
                AlvorioCaDotNet.TBFile.TBFileCAContext tbc = AlvorioCaDotNet.TBFile.TBFileCAContext.getInstance(dic);
                if (context.QGCAType.Equals(nCAType.ToString()))
                {
                    AlvorioCaDotNet.TBFile.SignBean item = new AlvorioCaDotNet.TBFile.SignBean();
                    item.oid = "";
                    item.org = "MQ==";
                    tbc.body.qrinfo.signatureobjects.Add(item);
                }
                tbc.body.qrinfo.des = "获取证书信息";
                tbc.AppName = this.context.BasicDB.BZT_AppName;
                tbc.AppUrl = this.context.BasicDB.BZT_AppUrl;
                if (this.cbase.ProcessTBFileRequest(tbc).IsGood)
                {
                    this.context.IsScanCode = true;
                    IsCAInit = 1;
                }
                else
                {
                    this.context.IsScanCode = bScanCode;
                    IsCAInit = 0;
                    // Only this failure path clears IsCertInit; the CAInit path leaves it
                    // untouched.
                    IsCertInit = 0;
                }
                return;
            }

            if (!IsEBUSCA)
            {
		    nCAType = context.BasicDB.Bid_CAType;
            }

            this.IsCAInit = this.cbase.CAInit(nCAType);
            if (this.IsCAInit == 1)
            {
                this.context.IsScanCode = true;
            }
            else
            {
		this.context.IsScanCode = bScanCode;
            }
        }
    }
}
