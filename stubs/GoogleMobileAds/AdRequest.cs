// Stand-in for the Google Mobile Ads plugin's AdRequest and its Builder (the targeting is only logged).
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private readonly string description;

		private AdRequest(Builder builder)
		{
			// Targeting is kept only as text here; the plugin passes it to the native ads SDK.
			description = "keywords " + string.Join(",", builder.keywords)
				+ ", test devices " + string.Join(",", builder.testDevices)
				+ ", gender " + (builder.gender.HasValue ? builder.gender.Value.ToString() : "unset")
				+ ", birthday " + (builder.birthday.HasValue ? builder.birthday.Value.ToString("yyyy-MM-dd") : "unset")
				+ ", child-directed " + (builder.childDirected.HasValue ? builder.childDirected.Value.ToString() : "unset");
		}

		public override string ToString()
		{
			return description;
		}

		public class Builder
		{
			internal readonly List<string> testDevices = new List<string>();
			internal readonly List<string> keywords = new List<string>();
			internal Gender? gender;
			internal DateTime? birthday;
			internal bool? childDirected;

			public Builder AddTestDevice(string deviceId)
			{
				testDevices.Add(deviceId);
				return this;
			}

			public Builder AddKeyword(string keyword)
			{
				keywords.Add(keyword);
				return this;
			}

			public Builder SetGender(Gender value)
			{
				gender = value;
				return this;
			}

			public Builder SetBirthday(DateTime value)
			{
				birthday = value;
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool value)
			{
				childDirected = value;
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(this);
			}
		}
	}
}
