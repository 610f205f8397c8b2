// Fills the placement's div (the "div" that AdScriptService declares before this script).
div.style.display = "block";
div.setAttribute("data-format", "passback_atf_side_right_over_on_scroll_show");
