namespace EllaVan.ChangeReporterProviderInterfaces
{
	/// <summary>
	/// Contains information about product license
	/// </summary>
	public class ProductLicenseType
	{
		/// <summary>
		/// All five flags are set once in the constructor and are read-only afterwards.
		/// </summary>
		private bool _IsEvaluation;
		private bool _IsEvaluationExpired;
		private bool _IsSupportExpired;
		private bool _HasFreeVersionConstraints;
        private bool _IsMainteinanceContractExpired;

		/// <summary>
		/// Initializes a new instance of the ProductLicenseType class.
		/// </summary>
		/// <param name="isEvaluation">Identifies evaluation version of a product.</param>
		/// <param name="isEvaluationExpired">True, if evaluation version of a product is expired</param>
		/// <param name="isSupportExpired">True, if support period is expired.</param>
        /// <param name="hasFreeVersionConstraints">Identifies free version constraints on product works.</param>
		/// <param name="isMainteinanceContractExpired">True, if main contract is expired</param>
		public ProductLicenseType(
			bool isEvaluation,
			bool isEvaluationExpired,
			bool isSupportExpired,
			bool hasFreeVersionConstraints,
            bool isMainteinanceContractExpired
			)
		{
			// The flags are independent and are not reconciled with each other. For example,
			// IsEvaluationExpired may be true while IsEvaluation is false. With five positional
			// bools in a row, named arguments at call sites help avoid swapping them.
			IsEvaluation = isEvaluation;
			IsEvaluationExpired = isEvaluationExpired;
			IsSupportExpired = isSupportExpired;
			HasFreeVersionConstraints = hasFreeVersionConstraints;
            IsMainteinanceContractExpired = isMainteinanceContractExpired;
		}

		/// <summary>
		/// Identifies evaluation version of a product.
		/// </summary>
		public bool IsEvaluation
		{
			get { return _IsEvaluation; }
			private set { _IsEvaluation = value; }
		}

		/// <summary>
		/// True, if support period is expired.
		/// </summary>
		public bool IsSupportExpired
		{
			get { return _IsSupportExpired; }
			private set { _IsSupportExpired = value; }
		}

		/// <summary>
		/// True, if evaluation version of a product is expired
		/// </summary>
		public bool IsEvaluationExpired
		{
			get { return _IsEvaluationExpired; }
			private set { _IsEvaluationExpired = value; }
		}

        /// <summary>
        /// True, if product have free version constraints on product work.
        /// </summary>
        public bool HasFreeVersionConstraints
		{
			get { return _HasFreeVersionConstraints; }
			private set { _HasFreeVersionConstraints = value; }
		}

        /// <summary>
        /// True, if main contract is expired.
        /// </summary>
		public bool IsMainteinanceContractExpired
		{
			get { return _IsMainteinanceContractExpired; }
			private set { _IsMainteinanceContractExpired = value; }
		}
	}
}
