// Fills the placement's div (the "div" that AdScriptService declares before this script).
div.style.display = "block";
div.setAttribute("data-format", "fixed_bloc");
