// Certificates and onboarding documents of the stand-in for the app's backend web API: viewing, uploading and renewing certificates, signing documents.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Garsania.Server
{
    /// <summary>
    /// certCertificates: {id, caregiverId, certification, documentUrl, validity (MM-dd-yyyy), approvals: [{agencyId, isApprove}]}.
    /// signDocuments: {id, caregiverId, agencyId, templateId, jobPostId, name, body, date, employeeSign, applicantSign, signatureType, finalPdf}.
    /// A caregiver's link to an agency on the HR hosts (cgConnectUUID) is "{caregiverId}-{agencyId}".
    /// </summary>
    public static class CertificatesEndpoints
    {
        public static void MapCertificatesEndpoints(this WebApplication app, Store store)
        {
            var certs = Prefixes.Ext + "/certs-api.example/WebServices-0.0.1-SNAPSHOT/api";
            var docs = Prefixes.Ext + "/docs-api.example/WebServices-0.0.1-SNAPSHOT/api";
            var onboarding = Prefixes.Ext + "/api.onboarding.example/WebServices/api";
            // The signed PDFs of the seed's completed documents, as if the HR system had put them in the storage container.
            foreach (var document in store.Collection("signDocuments").Where(x => !string.IsNullOrEmpty((string)x["finalPdf"])))
            {
                store.PutBlob(Prefixes.Blob + "/" + document["finalPdf"], System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% " + document["name"] + ", signed by " + document["applicantSign"] + " and " + document["employeeSign"] + "\n%%EOF\n"), "application/pdf");
            }

            // The agencies linked through the HR system (hrStatus "yes"): {jwtToken, mobilePhone} → responseCode "102", list; "103" none.
            foreach (var host in new[] { certs, docs })
            {
                app.MapPost(host + "/CaregiverContactInformation/getConnectedAgencyListByMobileNo", async (HttpRequest request) =>
                {
                    var phone = (string)(await JsonReply.ReadAsync(request))["mobilePhone"];
                    lock (store.Lock)
                    {
                        var caregiver = store.Caregivers.FirstOrDefault(x => x.PhoneNumber == phone);
                        var list = new JArray(store.Collection("homeAgencyLinks").Where(x => caregiver != null && (int)x["caregiverId"] == caregiver.Id && (string)x["hrStatus"] == "yes")
                            .Select(x => store.Agencies.First(a => a.Id == (int)x["agencyId"])).Select(agency => new JObject
                            {
                                ["CompanyName"] = agency.Name, ["caregiverId"] = caregiver.Id.ToString(), ["clientId"] = agency.Id.ToString(), ["ClientLocationId"] = agency.Id.ToString(),
                                ["cgConnectUUID"] = caregiver.Id + "-" + agency.Id, ["AgencyImportFrom"] = "LormeTor", ["LogoImage"] = agency.LogoName, ["AgencyCOntactNo"] = agency.Phone,
                            }));
                        return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "103", ["responseMessage"] = "Agencies", ["list"] = list });
                    }
                });
            }

            // The caregiver's certificates with each agency's approval: {uuid (caregiver id or link), jwtToken} → ResponseCode "102", certificateList.
            foreach (var host in new[] { Prefixes.Api, certs })
            {
                app.MapPost(host + "/CaregiverSkills/getDynamicCgCertification", async (HttpRequest request) =>
                {
                    var caregiverId = CaregiverId((string)(await JsonReply.ReadAsync(request))["uuid"]);
                    if (!store.Caregivers.Any(x => x.Id == caregiverId))
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "No caregiver" });
                    }
                    lock (store.Lock)
                    {
                        var list = new JArray(Certificates(store, caregiverId).Select(x => new JObject
                        {
                            ["Certification"] = x["certification"], ["certificationID"] = x["id"].ToString(), ["documentUrl"] = x["documentUrl"], ["validity"] = x["validity"],
                            ["status"] = string.IsNullOrEmpty((string)x["documentUrl"]) ? "" : "uploaded",
                            ["approveStatus"] = new JArray(x["approvals"].Select(a => new JObject
                            {
                                ["CaregiverUUID"] = caregiverId.ToString(), ["IsApprove"] = a["isApprove"], ["AgencyUUID"] = a["agencyId"].ToString(),
                                ["CompanyName"] = store.Agencies.First(g => g.Id == (int)a["agencyId"]).Name,
                            })),
                        }));
                        return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Certificates", ["certificateList"] = list });
                    }
                });

                // Save the certificates: {jwtToken, uuid, certifications: [{certificationID, documentUrl, validity, ...}]} → "102".
                // A new document or expiry waits for every agency's approval again.
                app.MapPost(host + "/CaregiverSkills/addDynamicCgCertification", async (HttpRequest request) =>
                {
                    var body = await JsonReply.ReadAsync(request);
                    var caregiverId = CaregiverId((string)body["uuid"]);
                    if (!store.Caregivers.Any(x => x.Id == caregiverId) || !(body["certifications"] is JArray sent) || sent.Count == 0)
                    {
                        return JsonReply.From(new JObject { ["ResponseCode"] = "104", ["ResponseMessage"] = "Certificates not saved" });
                    }
                    store.Write(() =>
                    {
                        foreach (var item in sent)
                        {
                            var certificate = Certificates(store, caregiverId).FirstOrDefault(x => x["id"].ToString() == (string)item["certificationID"]);
                            var url = (string)item["documentUrl"];
                            var validity = (string)item["validity"];
                            if (certificate == null || ((string)certificate["documentUrl"] == url && (string)certificate["validity"] == validity))
                            {
                                continue;
                            }
                            certificate["documentUrl"] = url;
                            certificate["validity"] = validity;
                            foreach (var approval in certificate["approvals"])
                            {
                                approval["isApprove"] = "no";
                            }
                        }
                    });
                    return JsonReply.From(new JObject { ["ResponseCode"] = "102", ["ResponseMessage"] = "Certificates saved" });
                });
            }

            // The certificates on file, to view: {uuid (caregiver id), jwtToken} → responseCode "102", certificateList.
            app.MapPost(Prefixes.Api + "/CaregiverSkills/getCertificateInGarsaniaApp", async (HttpRequest request) =>
            {
                var caregiverId = CaregiverId((string)(await JsonReply.ReadAsync(request))["uuid"]);
                lock (store.Lock)
                {
                    var list = new JArray(Certificates(store, caregiverId).Where(x => !string.IsNullOrEmpty((string)x["documentUrl"])).Select(x => new JObject
                    {
                        ["certificateId"] = x["id"].ToString(), ["certification"] = x["certification"], ["url"] = x["documentUrl"], ["validity"] = x["validity"],
                        ["status"] = x["approvals"].Any(a => (string)a["isApprove"] == "yes") ? "Approved" : "In-Review",
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = list.Count > 0 ? "102" : "103", ["responseMessage"] = "Certificates", ["certificateList"] = list });
                }
            });

            // The onboarding documents of a link: {loginUUID, applicantUUID} → responseCode 102, dataList.
            app.MapPost(docs + "/OnboardingDocumentsTemplateWS/returnOnboardingDocumentsByApplicntUUID", async (HttpRequest request) =>
            {
                var link = (string)(await JsonReply.ReadAsync(request))["applicantUUID"];
                lock (store.Lock)
                {
                    var list = new JArray(store.Collection("signDocuments").Where(x => x["caregiverId"] + "-" + x["agencyId"] == link).Select(x => new JObject
                    {
                        ["Id"] = x["id"], ["IsComplete"] = Complete(x), ["JobPostId"] = x["jobPostId"], ["OnboardingDocumentsId"] = x["templateId"], ["Name"] = x["name"],
                        ["DateTime"] = x["date"], ["agencyUUID"] = x["agencyId"].ToString(), ["EmployeeSign"] = x["employeeSign"], ["ApplicantSign"] = x["applicantSign"],
                    }));
                    return JsonReply.From(new JObject { ["responseCode"] = 102, ["responseMessage"] = "Documents", ["dataList"] = list });
                }
            });

            // The applicant opened a document: {loginUUID, onboardingDocumentsMappingApplicantId, applicantUUID} → 102; it is marked viewed.
            app.MapPost(docs + "/OnboardingDocumentsTemplateWS/viewOnboardingDocumentsByApplicant", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var document = Document(store, (string)body["applicantUUID"], (string)body["onboardingDocumentsMappingApplicantId"]);
                if (document == null)
                {
                    return JsonReply.From(new JObject { ["responseCode"] = 104, ["responseMessage"] = "No such document" }, StatusCodes.Status404NotFound);
                }
                store.Write(() => document["viewedOn"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                return JsonReply.From(new JObject { ["responseCode"] = 102, ["responseMessage"] = "Viewed" });
            });

            // A document's body and signing state: {loginUUID, jobPostId, applicantUUID, agencyUUID, id (template id)} → responseCode 102, dataList.
            app.MapPost(onboarding + "/OnboardingDocumentsTemplateWS/getOnboardingDocumentsTemplateDataById", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                lock (store.Lock)
                {
                    var document = store.Collection("signDocuments").FirstOrDefault(x => x["caregiverId"] + "-" + x["agencyId"] == (string)body["applicantUUID"] && x["templateId"].ToString() == (string)body["id"]);
                    if (document == null)
                    {
                        return JsonReply.From(new JObject { ["responseCode"] = 104, ["responseMessage"] = "No such document" }, StatusCodes.Status404NotFound);
                    }
                    var pdf = string.IsNullOrEmpty((string)document["finalPdf"]) ? null : request.Scheme + "://" + request.Host + Prefixes.Blob + "/" + document["finalPdf"];
                    return JsonReply.From(new JObject
                    {
                        ["responseCode"] = 102, ["responseMessage"] = "Document",
                        ["dataList"] = new JArray(new JObject
                        {
                            ["id"] = document["templateId"].ToString(), ["name"] = document["name"], ["body"] = document["body"], ["agencyUUID"] = document["agencyId"].ToString(),
                            ["complete"] = Complete(document), ["applicantSign"] = document["applicantSign"], ["finalPDFUrlWithSign"] = Complete(document) ? pdf : null,
                        }),
                    });
                }
            });

            // Sign a document: {loginUUID, onboardingDocumentsMappingApplicantId, signatureType (image|text), signatureUrl} → 102.
            app.MapPost(onboarding + "/OnboardingDocumentsTemplateWS/addSignatureAssignOnboardingDocuments", async (HttpRequest request) =>
            {
                var body = await JsonReply.ReadAsync(request);
                var document = Document(store, (string)body["loginUUID"], (string)body["onboardingDocumentsMappingApplicantId"]);
                if (document == null || string.IsNullOrWhiteSpace((string)body["signatureUrl"]))
                {
                    return JsonReply.From(new JObject { ["responseCode"] = 104, ["responseMessage"] = "Signature not saved" }, StatusCodes.Status400BadRequest);
                }
                store.Write(() =>
                {
                    document["applicantSign"] = body["signatureUrl"];
                    document["signatureType"] = body["signatureType"];
                });
                return JsonReply.From(new JObject { ["responseCode"] = 102, ["responseMessage"] = "Signature saved" });
            });
        }

        /// <summary>The caregiver id of a uuid that is either the id or a link "{caregiverId}-{agencyId}" (0 when neither).</summary>
        static int CaregiverId(string uuid)
        {
            return int.TryParse((uuid ?? "").Split('-')[0], out var id) ? id : 0;
        }

        /// <summary>The caregiver's certificates; call under the lock.</summary>
        static JObject[] Certificates(Store store, int caregiverId)
        {
            return store.Collection("certCertificates").Where(x => (int)x["caregiverId"] == caregiverId).ToArray();
        }

        /// <summary>The document with this id on this link, or null.</summary>
        static JObject Document(Store store, string link, string id)
        {
            lock (store.Lock)
            {
                return store.Collection("signDocuments").FirstOrDefault(x => x["caregiverId"] + "-" + x["agencyId"] == link && x["id"].ToString() == id);
            }
        }

        /// <summary>A document is complete once both the applicant and the employer have signed it.</summary>
        static bool Complete(JObject document)
        {
            return !string.IsNullOrEmpty((string)document["applicantSign"]) && !string.IsNullOrEmpty((string)document["employeeSign"]);
        }
    }
}
